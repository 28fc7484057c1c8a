/*
 * Runs the console program's SSO commands (getProxy, hasModule, checkModuleDetail) as child
 * processes against a separately started SsoService.exe listening on a free loopback port. Each
 * test first calls Registry, which builds a private Mono registry and home folder and writes the
 * service address where the program reads it. The test then starts the service with StandIn, runs
 * commands with the environment Registry returned, and disposes the handle to stop the service.
 * The per-instance temporary folder holds the registry, the home folder and the service copies,
 * and Dispose removes it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using EFaturaContracts.Result;
using Xunit;

namespace Program.Tests.EFatura
{
    public class SsoCommandTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets its own folder and never
        /// shares registry or service copies with another.
        /// </summary>
        private readonly string _folder = ConsoleRunner.NewTempFolder();

        /// <summary>
        /// A registry of its own whose HKLM Software\Dorlevel\9.0 value Sso points at a free
        /// 127.0.0.1 port, as the README says.
        /// </summary>
        private Dictionary<string, string> Registry(out string address, bool withSso = true)
        {
            // Binding port 0 lets the OS choose a free port; the listener is stopped right after
            // the port is read so the service can bind that port itself.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            address = "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/SsoService";
            listener.Stop();

            // MONO_REGISTRY_PATH moves Mono's registry into a folder under _folder, so the value
            // written below, and the value the program later reads, stay private to this test;
            // HOME is moved the same way.
            var environment = new Dictionary<string, string>
            {
                { "MONO_REGISTRY_PATH", Path.Combine(_folder, "registry") },
                { "HOME", Path.Combine(_folder, "home") }
            };
            // Without SSO a different value is written, so the key exists but has no Sso value,
            // which is the case CheckModuleDetail_WithoutSsoSettingSaysSo depends on.
            var value = withSso ? ".SetValue(\"Sso\", \"" + address + "\")" : ".SetValue(\"KokDizin\", \"/tmp\")";
            ConsoleRunner.RunCsharp(environment, "Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@\"Software\\Dorlevel\\9.0\")" + value + ";");
            return environment;
        }

        /// <summary>
        /// Starts SsoService.exe as its own process, as the README does, with a config of its own
        /// (Mono's WCF dispatcher leaves a completed TransactionScope behind on the threads it uses).
        /// </summary>
        private IDisposable StandIn(string address, string proxyAddress)
        {
            // Each service gets a fresh folder holding copies of the binaries, so its config file
            // cannot clash with another service's.
            var folder = Path.Combine(_folder, "sso-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (var file in new[] { "SsoService.exe", "Dorlevel.Framework.dll" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(folder, file));
            File.WriteAllText(Path.Combine(folder, "SsoService.exe.config"),
                "<?xml version=\"1.0\"?><configuration><appSettings>" +
                "<add key=\"Address\" value=\"net.tcp://" + address + "\" />" +
                "<add key=\"ProxyAddress\" value=\"" + proxyAddress + "\" />" +
                "<add key=\"ProxyUsername\" value=\"vekil\" /><add key=\"ProxyPassword\" value=\"gizli\" />" +
                "</appSettings></configuration>");
            var process = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "SsoService.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // Blocks until the service writes its first output line, which the tests treat as
            // readiness, so no command runs against a port that nothing is listening on yet.
            process.StandardOutput.ReadLine();
            return new StandInProcess(process);
        }

        /// <summary>
        /// Owns the started service process: disposing kills it, waits for it to exit and releases
        /// it, so the port and the copied files are no longer in use when Dispose deletes the
        /// folder.
        /// </summary>
        private sealed class StandInProcess : IDisposable
        {
            private readonly Process _process;

            public StandInProcess(Process process)
            {
                _process = process;
            }

            public void Dispose()
            {
                _process.Kill();
                _process.WaitForExit();
                _process.Dispose();
            }
        }

        [Fact]
        public void GetProxy_PrintsTheServedProxySettings()
        {
            var environment = Registry(out var address);
            using (StandIn(address, "proxy.local:3128"))
            {
                var output = ConsoleRunner.Run(environment, "getProxy");

                // getProxy prints Base64; decoded, the output is the proxy address, user name and
                // password from the config, joined by underscores.
                Assert.Equal("proxy.local:3128_vekil_gizli", Encoding.UTF8.GetString(Convert.FromBase64String(output)));
            }
        }

        [Fact]
        public void GetProxy_PrintsNothingWithoutProxyOrService()
        {
            var environment = Registry(out var address);
            using (StandIn(address, string.Empty))
            {
                Assert.Equal(string.Empty, ConsoleRunner.Run(environment, "getProxy"));
            }

            // Here the using block has ended and the service is stopped, and getProxy still prints
            // nothing rather than failing.
            Assert.Equal(string.Empty, ConsoleRunner.Run(environment, "getProxy"));
        }

        [Fact]
        public void HasModule_IsRefusedByTheLicenceServer()
        {
            var environment = Registry(out var address);
            using (StandIn(address, string.Empty))
            {
                // hasModule answers in Base64 as well, and this service refuses module 5.
                Assert.Equal("MA==", ConsoleRunner.Run(environment, "hasModule", "5"));
            }
        }

        [Fact]
        public void CheckModuleDetail_GivesTheProgramsMessageForARefusal()
        {
            var environment = Registry(out var address);
            using (StandIn(address, string.Empty))
            {
                var result = ConsoleRunner.RunAndDecode<BaseResult>(environment, "checkModuleDetail", "5", "1234567890");

                Assert.Equal(ResultCodes.Error, result.ResultCode);
                // A refusal produces the program's own message, which names the tax number passed
                // as the third argument.
                Assert.Equal("1234567890 vergi numarası için modül tanımı bulunamadı.", result.ResultMessage);
            }
        }

        [Fact]
        public void CheckModuleDetail_WithTheServiceStoppedGivesTheConnectionError()
        {
            var environment = Registry(out var address);

            // StandIn is not called here, so nothing listens on the address. The message must be a
            // connection error rather than the refusal text, yet hasModule still prints the same
            // output as it does for a refusal.
            var result = ConsoleRunner.RunAndDecode<BaseResult>(environment, "checkModuleDetail", "5", "1234567890");

            Assert.Equal(ResultCodes.Error, result.ResultCode);
            Assert.DoesNotContain("vergi numarası", result.ResultMessage);
            Assert.Equal("MA==", ConsoleRunner.Run(environment, "hasModule", "5"));
        }

        [Fact]
        public void CheckModuleDetail_WithoutSsoSettingSaysSo()
        {
            var environment = Registry(out var address, withSso: false);

            var result = ConsoleRunner.RunAndDecode<BaseResult>(environment, "checkModuleDetail", "5", "1234567890");

            Assert.Equal("Sso servis parametresi bulunamadı", result.ResultMessage);
        }

        [Fact]
        public void CheckModuleDetail_WrongArgumentsGiveAnErrorResult()
        {
            // Only the module argument is given, one short of what the other tests pass, and the
            // environment is null.
            var result = ConsoleRunner.RunAndDecode<BaseResult>(null, "checkModuleDetail", "5");

            Assert.Equal(ResultCodes.Error, result.ResultCode);
            Assert.Equal("Wrong type of arguments", result.ResultMessage);
        }

        public void Dispose()
        {
            // The recursive delete removes the registry, the home folder and every copied service
            // folder.
            Directory.Delete(_folder, true);
        }
    }
}
