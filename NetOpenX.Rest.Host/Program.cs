using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using NetOpenX.Rest.Core.Data;
using NetOpenX.Rest.Core.Models.OAuth;
using NetOpenX50;

namespace NetOpenX.Rest.Host
{
    /// <summary>
    /// The REST service's start: opens the kernel and the company named in the settings once, then answers
    /// HTTP on 127.0.0.1 at the configured port through the dispatcher.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // With no Port setting the service listens on 5080.
            string port = ConfigurationManager.AppSettings["Port"] ?? "5080";
            RestDispatcher dispatcher;
            try
            {
                // UseTrans is on only for the text "true" in any letter case; anything else,
                // including a missing setting, turns it off.
                dispatcher = new RestDispatcher(OpenSession(), DbSettings.FromConfig(ConfigurationManager.AppSettings["Sirket"]),
                    string.Equals(ConfigurationManager.AppSettings["UseTrans"], "true", StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Şirket açılamadı: " + ex.Message);
                return 1;
            }

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // Ctrl+C is cancelled so the process does not end at once. Stopping the listener makes
            // the waiting GetContext throw, which breaks the loop below and lets Main return 0.
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; listener.Stop(); };
            Console.WriteLine("NetOpenX REST servisi http://127.0.0.1:" + port + RestDispatcher.Prefix + " adresinde: " + string.Join(", ", RestDispatcher.ResourceNames));

            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    // Blocks until a request arrives; the exceptions caught below are how a
                    // stopped or closed listener ends the loop.
                    ctx = listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    break;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                Serve(dispatcher, ctx);
            }
            return 0;
        }

        /// <summary>Opens the kernel and the company from the settings.</summary>
        public static JLogin OpenSession()
        {
            var kernel = new Kernel();
            // The database type is parsed by enum name and defaults to vtMSSQL. A name that is not
            // a TVTTipi member throws, which Main reports as a failed company open.
            var vtTipi = (TVTTipi)Enum.Parse(typeof(TVTTipi), ConfigurationManager.AppSettings["VTTipi"] ?? "vtMSSQL");
            // The branch code defaults to 0 when SubeKodu is not set.
            Sirket sirket = kernel.yeniSirket(vtTipi, ConfigurationManager.AppSettings["Sirket"],
                ConfigurationManager.AppSettings["Kullanici"], ConfigurationManager.AppSettings["Sifre"],
                ConfigurationManager.AppSettings["DbKullanici"], ConfigurationManager.AppSettings["DbSifre"],
                int.Parse(ConfigurationManager.AppSettings["SubeKodu"] ?? "0"));
            // The session carries the kernel, the company and one record set object, all created
            // here once and shared by every request. DbType is converted through the enum's
            // numeric value.
            return new JLogin
            {
                SirketAdi = sirket.SirketAdi,
                KullaniciAdi = sirket.KullaniciAdi,
                SubeKodu = sirket.SubeKodu,
                DbType = (JNVTTipi)(int)vtTipi,
                NKernel = kernel,
                NSirket = sirket,
                NNetRS = kernel.yeniNetRS(sirket)
            };
        }

        private static void Serve(RestDispatcher dispatcher, HttpListenerContext ctx)
        {
            RestResponse res;
            try
            {
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                res = dispatcher.Handle(ctx.Request.HttpMethod, ctx.Request.Url.AbsolutePath, ctx.Request.QueryString, body);
            }
            catch (Exception ex)
            {
                // Errors raised while reading the body or dispatching become a 400 answer that
                // carries the exception's message.
                res = new RestResponse(400, new { IsSuccessful = false, ErrorDesc = ex.Message });
            }
            // The body is sent as UTF-8 with an explicit length, matching the charset named in the
            // content type.
            byte[] bytes = Encoding.UTF8.GetBytes(res.Json);
            try
            {
                ctx.Response.StatusCode = res.Status;
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (ObjectDisposedException)
            {
                // The listener has answered the request itself (411 for a POST that gives no length).
                res = new RestResponse(411, null);
            }
            Console.WriteLine(ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery + " -> " + res.Status);
        }
    }
}
