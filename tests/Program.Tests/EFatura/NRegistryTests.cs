/*
 * Drives the RegistrySettings.exe example under mono against a Mono registry kept in each test's
 * own temporary folder. Before every test, the constructor runs csharp to write the product's
 * machine keys: the root folder, the Sso address and the Ticari database values. Example returns
 * the printed text, and Value picks one "Name = value" line out of it. The tests cover label save,
 * list, get and delete, and the connection string that setup builds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Program.Tests.EFatura
{
    /// <summary>
    /// NRegistry through its example caller, each test on a registry of its own holding the
    /// product setup as the README puts it there.
    /// </summary>
    public class NRegistryTests : IDisposable
    {
        private readonly string _folder = ConsoleRunner.NewTempFolder();
        /// <summary>
        /// MONO_REGISTRY_PATH redirects Mono's registry into the test folder, and HOME is moved
        /// there as well, so no test touches the user's real registry.
        /// </summary>
        private readonly Dictionary<string, string> _environment;

        public NRegistryTests()
        {
            _environment = new Dictionary<string, string>
            {
                { "MONO_REGISTRY_PATH", Path.Combine(_folder, "registry") },
                { "HOME", Path.Combine(_folder, "home") }
            };
            Directory.CreateDirectory(Path.Combine(_folder, "kok"));
            // KokDizin points at the test folder's kok directory. The setup test later puts the
            // DBSecur.Key file under it.
            SetRegistry("var k = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@\"Software\\Dorlevel\\9.0\"); k.SetValue(\"KokDizin\", @\"" + Path.Combine(_folder, "kok") + "\"); k.SetValue(\"Sso\", \"127.0.0.1:45200/SsoService\");" +
                        "var t = k.CreateSubKey(\"Ticari\"); t.SetValue(\"VeriTabaniTipi\", \"MSSQL\"); t.SetValue(\"VeriTabaniSunucusu\", \"127.0.0.1\"); t.SetValue(\"VeriTabaniAdi\", \"TICARI\");" +
                        "t.SetValue(\"VeriTabaniKullanicisi\", \"sa\"); t.SetValue(\"VeriTabaniSifresi\", \"sifre\"); t.SetValue(\"ProgramDizini\", \"/opt/ticari\");" +
                        "Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@\"Software\\Dorlevel\").Close();");
        }

        private void SetRegistry(string code)
        {
            ConsoleRunner.RunCsharp(_environment, code);
        }

        private string Example(params string[] args)
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RegistrySettings.exe");
            return ConsoleRunner.RunTool("mono", _environment, new[] { path }.Concat(args).ToArray());
        }

        private static string Value(string output, string name)
        {
            // The lazy capture with an optional \r keeps a Windows line ending out of the value. A
            // missing name gives an empty string, because the failed group's Value is empty.
            return Regex.Match(output, "^" + name + " = (.*?)\r?$", RegexOptions.Multiline).Groups[1].Value;
        }

        [Fact]
        public void SaveListAndGet_ReadTheLabelsBackWithDecryptedPasswords()
        {
            // Full form: label, library, slot id, PIN, three handles and the integrator password.
            // The negative slot id checks that the sign survives the round trip.
            Assert.Equal("Success", Value(Example("save", "Firma_A", "/usr/lib/softhsm/libsofthsm2.so", "-12", "123456", "2", "3", "4", "entegre"), "ResultCode"));
            // Short form, without handles or an integrator password.
            Assert.Equal("Success", Value(Example("save", "Firma_B", "/lib/b.so", "7", "9999"), "ResultCode"));

            var list = Example("list");
            // The label was saved in mixed case and is looked up in upper case. The list prints it
            // in lower case.
            var found = Example("get", "FIRMA_A");

            Assert.Equal(new[] { "firma_a", "firma_b" }, Regex.Matches(list, "^Label = (.*)$", RegexOptions.Multiline).Cast<Match>().Select(m => m.Groups[1].Value.Trim()).OrderBy(l => l));
            Assert.Equal("123456", Value(found, "Password"));
            Assert.Equal("entegre", Value(found, "IntegratorPassword"));
            // Of the three handles saved, the second one is read back as PrivateKeyHandle.
            Assert.Equal("-12", Value(found, "SlotId"));
            Assert.Equal("3", Value(found, "PrivateKeyHandle"));
        }

        [Theory]
        [InlineData("MSSQL", "data source=127.0.0.1;initial catalog=TICARI;user id=sa;password=sifre")]
        [InlineData("ORACLE", "Data Source=127.0.0.1;User ID=sa;Password=sifre")]
        public void Setup_BuildsTheConnectionStringForTheDatabaseType(string type, string connectionString)
        {
            // Only the database type changes between rows. Server, catalog, user and password stay
            // as the constructor wrote them.
            SetRegistry("Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@\"Software\\Dorlevel\\9.0\\Ticari\", true).SetValue(\"VeriTabaniTipi\", \"" + type + "\");");

            var output = Example("setup");

            Assert.Equal("Success", Value(output, "ResultCode"));
            Assert.Equal(connectionString, Value(output, "ConnectionString"));
            Assert.Equal("127.0.0.1:45200/SsoService", Value(output, "SsoServiceAddr"));
        }

        [Fact]
        public void Setup_TakesTheDatabasePasswordFromDBSecurKey()
        {
            Directory.CreateDirectory(Path.Combine(_folder, "kok", "VTGuvenlik"));
            // Setup looks for the key file under the KokDizin folder, in its VTGuvenlik subfolder.
            File.WriteAllText(Path.Combine(_folder, "kok", "VTGuvenlik", "DBSecur.Key"), "SUNUCU01".PadRight(39, '&'));

            var output = Example("setup");

            // MD5 of "SA_DBLOGINSEC_SUNUCU01", leading digit turned into a letter, characters interleaved.
            Assert.Equal("A42C57805A466F9F", Value(output, "DatabasePassword"));
        }

        [Fact]
        public void Setup_WithoutKokDizinGivesAnErrorResult()
        {
            // With the root folder value removed, setup has to report an error result rather than
            // throwing.
            SetRegistry("Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@\"Software\\Dorlevel\\9.0\", true).DeleteValue(\"KokDizin\");");

            Assert.Equal("Error", Value(Example("setup"), "ResultCode"));
        }

        [Fact]
        public void Delete_RemovesTheLabelAndAMissingLabelIsAnError()
        {
            Example("save", "Firma_A", "/lib/a.so", "1", "1111");
            Example("save", "Firma_B", "/lib/b.so", "2", "2222");

            Assert.Equal("Success", Value(Example("delete", "Firma_B"), "ResultCode"));

            // For a label that is gone, get prints only "(null)", with no "Name = value" lines at
            // all.
            Assert.Equal("(null)", Example("get", "Firma_B").Trim());
            Assert.Equal("1111", Value(Example("get", "Firma_A"), "Password"));
            var again = Example("delete", "Firma_B");
            Assert.Equal("Error", Value(again, "ResultCode"));
            Assert.Equal("Firma_B Registry Key bulunamadı", Value(again, "ResultMessage"));
        }

        public void Dispose()
        {
            // Deleting the folder also removes the test's registry, since MONO_REGISTRY_PATH
            // points inside it.
            Directory.Delete(_folder, true);
        }
    }
}
