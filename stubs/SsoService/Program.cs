// Start of the SSO service stand-in (see SsoServiceStandIn.cs): serves on the configured
// 127.0.0.1 address until it is stopped (Ctrl+C or a signal).
using System;
using System.Configuration;
using System.Threading;
using Dorlevel.Framework.SsoService.SsoContracts.Dto;

namespace SsoService
{
    internal static class Program
    {
        private static void Main()
        {
            var settings = ConfigurationManager.AppSettings;
            var proxy = new ProxySettingsDto
            {
                ProxyAddress = settings["ProxyAddress"],
                Username = settings["ProxyUsername"],
                Password = settings["ProxyPassword"]
            };

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };

            var host = SsoServiceStandIn.Open(settings["Address"], proxy);
            Console.WriteLine("SSO servisi (stand-in) dinliyor: " + settings["Address"]);
            stop.WaitOne();
            host.Close();
        }
    }
}
