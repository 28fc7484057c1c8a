/*
 * Builds a SoftHSM token in a temporary folder that one test class shares. The token holds an RSA
 * key labelled signkey and a certificate object labelled signcert, both with id 01. The SoftHSM
 * tools and the console are pointed at the folder's configuration through the Environment
 * dictionary, not through the test process's own variables. Configure can also set up a second
 * token store, as one of the device tests does.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;

namespace Program.Tests.EFatura
{
    /// <summary>
    /// A SoftHSM token in a temporary folder with an RSA key pair and its certificate, made as the
    /// README says: openssl for the key and certificate, softhsm2-util for the token and key; the
    /// certificate object is written through Pkcs11Interop.
    /// </summary>
    public sealed class SoftHsmToken : IDisposable
    {
        public const string LibraryPath = "/usr/lib/softhsm/libsofthsm2.so";
        public const string Pin = "123456";

        public SoftHsmToken()
        {
            Folder = ConsoleRunner.NewTempFolder();
            Directory.CreateDirectory(Path.Combine(Folder, "tokens"));
            Environment = Configure(Folder);

            // With --free, the token goes into the first free slot. SoftHSM then moves it to a new
            // slot id, which the output reports.
            var init = ConsoleRunner.RunTool("softhsm2-util", Environment, "--init-token", "--free", "--label", "EFTEST", "--so-pin", "87654321", "--pin", Pin);
            // SoftHSM prints the slot id as unsigned, and PKCS#11 ids are stored here as int. For
            // example, 4294967295 becomes -1 after the unchecked cast.
            SlotId = unchecked((int)uint.Parse(Regex.Match(init, @"slot (\d+)").Groups[1].Value));

            var key = Path.Combine(Folder, "key.pem");
            var cert = Path.Combine(Folder, "cert.der");
            // Makes a self-signed 2048-bit RSA certificate in DER form, with an unencrypted PEM
            // key, marked for digital signatures only.
            ConsoleRunner.RunTool("openssl", null, "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-keyout", key, "-outform", "DER", "-out", cert,
                "-days", "30", "-subj", "/CN=Test Firma", "-addext", "keyUsage=critical,digitalSignature");
            // The key is rewritten as unencrypted PKCS#8 because softhsm2-util --import reads that
            // form.
            ConsoleRunner.RunTool("openssl", null, "pkcs8", "-topk8", "-nocrypt", "-in", key, "-out", key + ".p8");
            ConsoleRunner.RunTool("softhsm2-util", Environment, "--import", key + ".p8", "--token", "EFTEST", "--label", "signkey", "--id", "01", "--pin", Pin);
            Certificate = File.ReadAllBytes(cert);
            // The certificate is written through Pkcs11Interop inside this process, so SoftHSM
            // gets loaded here, not only in child processes.
            WriteCertificate(Environment["SOFTHSM2_CONF"]);
        }

        /// <summary>Writes a SoftHSM configuration for the tokens in folder/tokens; gives the environment that names it.</summary>
        public static Dictionary<string, string> Configure(string folder)
        {
            var config = Path.Combine(folder, "softhsm2.conf");
            // The file backend keeps the token objects as files under the tokens folder, which
            // lets a test copy the store with cp -r.
            File.WriteAllText(config, "directories.tokendir = " + Path.Combine(folder, "tokens") + "\nobjectstore.backend = file\nlog.level = ERROR\n");
            return new Dictionary<string, string> { { "SOFTHSM2_CONF", config } };
        }

        public string Folder { get; }
        public Dictionary<string, string> Environment { get; }
        public int SlotId { get; }
        public byte[] Certificate { get; }

        private void WriteCertificate(string config)
        {
            var previous = System.Environment.GetEnvironmentVariable("SOFTHSM2_CONF");
            // Pkcs11Interop loads SoftHSM into this process, and SoftHSM reads SOFTHSM2_CONF from
            // this process's environment. The finally block puts the old value back.
            System.Environment.SetEnvironmentVariable("SOFTHSM2_CONF", config);
            try
            {
                var factories = new Pkcs11InteropFactories();
                using (var library = factories.Pkcs11LibraryFactory.LoadPkcs11Library(factories, LibraryPath, AppType.SingleThreaded))
                using (var session = library.GetSlotList(SlotsType.WithTokenPresent).Find(s => s.SlotId == unchecked((uint)SlotId)).OpenSession(SessionType.ReadWrite))
                {
                    session.Login(CKU.CKU_USER, Pin);
                    var x509 = new System.Security.Cryptography.X509Certificates.X509Certificate2(Certificate);
                    var create = factories.ObjectAttributeFactory;
                    // With CKA_TOKEN set to true the object is kept in the token store. CKA_ID 1
                    // matches the "01" id of the imported key.
                    session.CreateObject(new List<IObjectAttribute>
                    {
                        create.Create(CKA.CKA_CLASS, CKO.CKO_CERTIFICATE),
                        create.Create(CKA.CKA_CERTIFICATE_TYPE, CKC.CKC_X_509),
                        create.Create(CKA.CKA_TOKEN, true),
                        create.Create(CKA.CKA_LABEL, "signcert"),
                        create.Create(CKA.CKA_ID, new byte[] { 1 }),
                        create.Create(CKA.CKA_SUBJECT, x509.SubjectName.RawData),
                        create.Create(CKA.CKA_VALUE, Certificate)
                    });
                    session.Logout();
                }
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("SOFTHSM2_CONF", previous);
            }
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
