// Example caller of EFaturaContracts.NRegistry: saves, reads, lists and deletes a company's
// e-invoice signing settings, reads the product setup, and makes the signing settings that
// EFaturaConsole's getdeviceinfo and signdata take. Prints what NRegistry returns.
using System;
using System.Security.Cryptography;
using EFaturaContracts;
using EFaturaContracts.Result;
using Microsoft.Win32;

namespace RegistrySettings
{
    internal static class Program
    {
        /// <summary>
        /// The first argument picks the command and the argument count must fit it; any other input
        /// prints usage. The exit code is 0 on success, 1 when settings finds no entry, and 2 on
        /// usage.
        /// </summary>
        private static int Main(string[] args)
        {
            var command = args.Length == 0 ? string.Empty : args[0];
            // Save takes 5, 8 or 9 arguments. With 5, all three handles are 0 and the integrator
            // password is the encrypted empty string; with 8, the handles are set; the 9th
            // argument adds the integrator password.
            if (command == "save" && (args.Length == 5 || args.Length == 8 || args.Length == 9))
            {
                Print(NRegistry.SaveEFaturaInfo(new NEFaturaRegistryInfo
                {
                    Label = args[1],
                    LibraryPath = args[2],
                    SlotId = int.Parse(args[3]),
                    // NRegistry stores the passwords as given: the caller encrypts them.
                    Password = NCipherUtility.Encrypt<AesManaged>(args[4]),
                    CertificateHandle = args.Length > 5 ? int.Parse(args[5]) : 0,
                    PrivateKeyHandle = args.Length > 5 ? int.Parse(args[6]) : 0,
                    PublicKeyHandle = args.Length > 5 ? int.Parse(args[7]) : 0,
                    IntegratorPassword = NCipherUtility.Encrypt<AesManaged>(args.Length > 8 ? args[8] : string.Empty)
                }));
            }
            else if (command == "get" && args.Length == 2)
            {
                // This prints the entry stored under the label, or "(null)".
                Print(NRegistry.GetEFaturaRegistryInfo(args[1]));
            }
            else if (command == "list" && args.Length == 1)
            {
                // The registry view matches the OS bitness, so a 32-bit process on 64-bit Windows
                // still reads the 64-bit key. OpenSubKey returns null when the key is missing.
                var dorlevel = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32).OpenSubKey(@"Software\Dorlevel");
                if (dorlevel == null)
                    Console.WriteLine("HKLM\\Software\\Dorlevel yok");
                else
                    NRegistry.GetEFaturaRegistryInfos(dorlevel).ForEach(Print);
            }
            else if (command == "setup" && args.Length == 1)
            {
                // Print skips any property named RegistryInfo, so it is printed separately here,
                // followed by the label of each stored e-invoice entry.
                var result = NRegistry.GetTemelsetInfo();
                Print(result);
                if (result != null && result.RegistryInfo != null)
                {
                    Print(result.RegistryInfo);
                    result.RegistryInfo.EFaturaRegistryInfos.ForEach(t => Console.WriteLine("EFatura etiketi: " + t.Label));
                }
            }
            else if (command == "delete" && args.Length == 2)
            {
                Print(NRegistry.DeleteSetting(args[1]));
            }
            else if (command == "settings" && args.Length == 2)
            {
                // The signing fields are copied from the stored entry. The password goes across
                // still encrypted, as it was saved.
                var info = NRegistry.GetEFaturaRegistryInfo(args[1]);
                if (info == null)
                {
                    Print(null);
                    return 1;
                }
                var settings = new NSignatureSettings
                {
                    LibraryPath = info.LibraryPath,
                    SlotId = info.SlotId,
                    Password = info.Password,
                    CertificateHandle = info.CertificateHandle,
                    PrivateKeyHandle = info.PrivateKeyHandle,
                    PublicKeyHandle = info.PublicKeyHandle
                };
                // The settings object is turned into bytes by Helpers.ObjectToByteArray and
                // printed as Base64, so it fits on one command line.
                Console.WriteLine(Convert.ToBase64String(Helpers.ObjectToByteArray(settings)));
            }
            else
            {
                Console.WriteLine("Kullanım: RegistrySettings.exe save <etiket> <kütüphane> <slot> <pin> [<sertifika> <özel anahtar> <açık anahtar> [<entegratör şifresi>]]");
                Console.WriteLine("          | get <etiket> | list | setup | delete <etiket> | settings <etiket>");
                return 2;
            }
            return 0;
        }

        /// <summary>
        /// Every public property is listed by reflection as name = value, and null prints "(null)".
        /// </summary>
        private static void Print(object value)
        {
            if (value == null)
            {
                Console.WriteLine("(null)");
                return;
            }
            Console.WriteLine("--- " + value.GetType().Name);
            foreach (var property in value.GetType().GetProperties())
            {
                // RegistryInfo is skipped because the setup command prints it on its own.
                if (property.Name != "RegistryInfo")
                    Console.WriteLine("{0} = {1}", property.Name, property.GetValue(value, null));
            }
        }
    }
}
