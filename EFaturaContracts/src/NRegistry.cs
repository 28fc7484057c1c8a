using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

using EFaturaContracts.Result;

using Microsoft.Win32;

namespace EFaturaContracts
{
    /// <summary>
    /// Reads the product's setup and per-company e-invoice settings from the registry under
    /// Software\Dorlevel, in both HKLM and HKCU.
    /// </summary>
    public class NRegistry
    {
        private const string DorlevelKey = @"Software\Dorlevel\";
        private const string SqlConStrTemp = @"data source={0};initial catalog={1};user id={2};password={3}";
        private const string OraConStrTemp = @"Data Source={0};User ID={1};Password={2}";

        /// <summary>
        /// Sorted as strings when picking the newest install, which matches numeric order only
        /// while every entry has a single-digit major part.
        /// </summary>
        private static string[] _versionList = new[] {"7.0", "8.0", "9.0"};

        /// <summary>
        /// Returns null when the root, version or Ticari key is missing, and an Error result when a
        /// read throws, so callers must handle both.
        /// </summary>
        public static GetTemelsetInfoResult GetTemelsetInfo()
        {
            try
            {
                var regInfo = new NRegistryInfo();
                
                // On a 64-bit OS, opening the 64-bit view stops a 32-bit process from being
                // redirected to WOW6432Node.
                var localkey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32);

                
                var rootKey = localkey.OpenSubKey(DorlevelKey);
                if (rootKey == null) return null;

                var currentDorlevelKey =
                    rootKey.GetSubKeyNames().Where(t => _versionList.Contains(t)).OrderByDescending(t => t).ToArray();
                if (!currentDorlevelKey.Any()) return null;

                var dorlevelSectorKey = rootKey.OpenSubKey(currentDorlevelKey.First());
                if (dorlevelSectorKey == null) return null;
                // A missing KokDizin value makes ToString throw, and the outer catch turns that
                // into an Error result.
                var directory = dorlevelSectorKey.GetValue("KokDizin").ToString();
                try
                {
                    //DorlevelWeb için Remote Path ini UNC path e çeviriyoruz
                    if (directory.Length > 2 && directory[1] == ':')
                    {
                        var drive = directory[0];

                        if ((drive >= 'a' && drive <= 'z') || (drive >= 'A' && drive <= 'Z'))
                        {
                            var networkDriveKey = Registry.CurrentUser.OpenSubKey("Network");
                            if (networkDriveKey != null)
                            {
                                foreach (var subKeyName in networkDriveKey.GetSubKeyNames())
                                {
                                    var curNetworkKey = networkDriveKey.OpenSubKey(subKeyName);

                                    // HKCU\Network has one subkey per mapped drive letter, which
                                    // is matched case-insensitively against the letter in the
                                    // path.
                                    if (curNetworkKey != null && drive.ToString().Equals(subKeyName, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        var remotePath = curNetworkKey.GetValue("RemotePath", string.Empty);
                                        // The letter and colon are replaced by the share's
                                        // RemotePath; if RemotePath is absent they are replaced by
                                        // an empty string.
                                        directory = directory.Replace(drive + ":", remotePath.ToString());
                                        break;
                                    }
                                }
                            }

                        }
                    }
                }catch {        }

                var ssoServiceAddr = dorlevelSectorKey.GetValue("Sso").ToString();
                
                //VTGuvenlik\DBSecur.Key dosyası var mı
                var vtGuvenlikKeyPath = string.Format(@"{0}\{1}", directory, @"VTGuvenlik\DBSecur.Key");
                // When the key file exists, the database password is derived from it instead of
                // being read from VeriTabaniSifresi.
                var hasVtGuvenlikKey = File.Exists(vtGuvenlikKeyPath);
                 
                var dataSector = dorlevelSectorKey.OpenSubKey("Ticari");
                if (dataSector == null) return null;

                regInfo.Version = currentDorlevelKey.First();
                regInfo.RootDirectory = directory;
                regInfo.SsoServiceAddr = ssoServiceAddr;
                regInfo.DatabaseUser = dataSector.GetValue("VeriTabaniKullanicisi").ToString();
                regInfo.DatabaseType = dataSector.GetValue("VeriTabaniTipi").ToString();
                regInfo.DatabaseServer = dataSector.GetValue("VeriTabaniSunucusu").ToString();
                regInfo.DatabaseName = dataSector.GetValue("VeriTabaniAdi").ToString();
                regInfo.ProgramDirectory = dataSector.GetValue("ProgramDizini").ToString();
                regInfo.DatabasePassword = hasVtGuvenlikKey ? GetPassword(vtGuvenlikKeyPath, regInfo.DatabaseUser, 0) : dataSector.GetValue("VeriTabaniSifresi").ToString();
                // Only "MSSQL" (any case) gets the SQL Server template; every other type gets the
                // Oracle-style one, which carries no database name.
                regInfo.ConnectionString =
                    regInfo.DatabaseType.Equals("MSSQL",
                                                StringComparison.InvariantCultureIgnoreCase)
                        ? string.Format(SqlConStrTemp, regInfo.DatabaseServer, regInfo.DatabaseName, regInfo.DatabaseUser,
                                        regInfo.DatabasePassword)
                        : string.Format(OraConStrTemp, regInfo.DatabaseServer, regInfo.DatabaseUser, regInfo.DatabasePassword);
                 
                // Passes the already-open root, so the e-invoice settings come from the same HKLM
                // view as the rest.
                regInfo.EFaturaRegistryInfos = GetEFaturaRegistryInfos(rootKey);
                 
                var result = new GetTemelsetInfoResult();
                result.ResultCode = ResultCodes.Success;
                result.RegistryInfo = regInfo;

                return result;
            }
            catch (Exception exc)
            {
                var result = new GetTemelsetInfoResult();
                result.ResultCode = ResultCodes.Error;
                result.ResultMessage = exc.ToString();
                return result;
            }

        }


        /// <summary>
        /// Writes to both HKLM and HKCU, so a user who cannot write HKLM still gets the HKCU copy.
        /// </summary>
        public static BaseResult SaveEFaturaInfo(NEFaturaRegistryInfo registryInfo)
        {
            var localKeyResult = SaveRegistry(registryInfo, RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32));
            var currentUserKeyResult = SaveRegistry(registryInfo, Registry.CurrentUser);

            // Succeeds if either hive was written. When both fail, only HKLM's error is reported.
            if (localKeyResult.ResultCode == ResultCodes.Success || currentUserKeyResult.ResultCode == ResultCodes.Success)
                return new BaseResult() {ResultCode = ResultCodes.Success};

            return localKeyResult;
        }

        /// <summary>
        /// Password and IntegratorPassword are stored exactly as given, while the readers decrypt
        /// them, so callers must pass NCipherUtility ciphertext.
        /// </summary>
        private static BaseResult SaveRegistry(NEFaturaRegistryInfo registryInfo, RegistryKey localKey)
        {
            try
            {
                var rootKey = localKey.OpenSubKey(DorlevelKey, true);
                if (rootKey == null)
                    return new BaseResult { ResultCode = ResultCodes.Error, ResultMessage = "Dorlevel Registry Key bulunamadı" };

                var efaturaRootKeyName = rootKey.GetSubKeyNames().Where(t => t.Equals("EFatura", StringComparison.InvariantCultureIgnoreCase));
                var efaturaRootKey = !efaturaRootKeyName.Any() ? rootKey.CreateSubKey("EFatura", RegistryKeyPermissionCheck.ReadWriteSubTree) : rootKey.OpenSubKey("EFatura", RegistryKeyPermissionCheck.ReadWriteSubTree);

                if (efaturaRootKey == null)
                    return new BaseResult { ResultCode = ResultCodes.Error, ResultMessage = "EFatura Registry Key bulunamadı" };

                // Label lookup is case-insensitive, like registry key names themselves.
                if (efaturaRootKey.GetSubKeyNames().Any(t => t.Equals(registryInfo.Label, StringComparison.InvariantCultureIgnoreCase)))
                {
                    var labelKey = efaturaRootKey.OpenSubKey(registryInfo.Label, true);
                    if (labelKey == null)
                        return new BaseResult { ResultCode = ResultCodes.Error, ResultMessage = "Data_Isletme Registry Key bulunamadı" };

                    // A null Password or LibraryPath makes SetValue throw, and the catch returns
                    // that as an Error result.
                    labelKey.SetValue("CertificateHandle", registryInfo.CertificateHandle);
                    labelKey.SetValue("PrivateKeyHandle", registryInfo.PrivateKeyHandle);
                    labelKey.SetValue("LibraryPath", registryInfo.LibraryPath);
                    labelKey.SetValue("Password", registryInfo.Password);
                    labelKey.SetValue("SlotId", registryInfo.SlotId);
                    // Booleans are stored as DWord 0/1, which the readers read back through
                    // ToString and TryParse.
                    labelKey.SetValue("Test", registryInfo.Test ? 1 : 0, RegistryValueKind.DWord);
                    labelKey.SetValue("PublicKeyHandle", registryInfo.PublicKeyHandle);
                    labelKey.SetValue("IntegratorUser", registryInfo.IntegratorUser ?? string.Empty);
                    labelKey.SetValue("IntegratorPassword", registryInfo.IntegratorPassword ?? string.Empty);
                    labelKey.SetValue("IntegratorVersion", registryInfo.IntegratorVersion ?? string.Empty);
                        labelKey.SetValue("SealUsage", registryInfo.SealUsage ? 1 : 0, RegistryValueKind.DWord);
                }
                else
                {
                    var labelKey = efaturaRootKey.CreateSubKey(registryInfo.Label, RegistryKeyPermissionCheck.ReadWriteSubTree);
                    if (labelKey == null)
                        return new BaseResult { ResultCode = ResultCodes.Error, ResultMessage = "Dorlevel Registry Key bulunamadı" };

                    labelKey.SetValue("CertificateHandle", registryInfo.CertificateHandle);
                    labelKey.SetValue("PrivateKeyHandle", registryInfo.PrivateKeyHandle);
                    labelKey.SetValue("LibraryPath", registryInfo.LibraryPath);
                    labelKey.SetValue("Password", registryInfo.Password);
                    labelKey.SetValue("SlotId", registryInfo.SlotId);
                    labelKey.SetValue("Test", registryInfo.Test ? 1 : 0, RegistryValueKind.DWord);
                    labelKey.SetValue("PublicKeyHandle", registryInfo.PublicKeyHandle);
                    labelKey.SetValue("IntegratorUser", registryInfo.IntegratorUser ?? string.Empty);
                    labelKey.SetValue("IntegratorPassword", registryInfo.IntegratorPassword ?? string.Empty);
                    labelKey.SetValue("IntegratorVersion", registryInfo.IntegratorVersion ?? string.Empty);
                    labelKey.SetValue("SealUsage", registryInfo.SealUsage ? 1 : 0, RegistryValueKind.DWord);
                }

                return new BaseResult { ResultCode = ResultCodes.Success };
            }
            catch (Exception exc)
            {
                return new BaseResult { ResultCode = ResultCodes.Error, ResultMessage = exc.ToString() };
            }
        }

        /// <summary>
        /// Returns an empty list when there is no EFatura key. A label with no Password value makes
        /// this throw.
        /// </summary>
        public static List<NEFaturaRegistryInfo> GetEFaturaRegistryInfos(RegistryKey dorlevelRootKey)
        {
            var list = new List<NEFaturaRegistryInfo>();
            var efaturaRootKeyName = dorlevelRootKey.GetSubKeyNames().Where(t => t.Equals("EFatura", StringComparison.InvariantCultureIgnoreCase));
            if (!efaturaRootKeyName.Any()) return list;

            var efaturaRootKey = dorlevelRootKey.OpenSubKey("EFatura");
            if (efaturaRootKey == null) return list;


            foreach (var subKey in efaturaRootKey.GetSubKeyNames())
            {
                var subSubKey = efaturaRootKey.OpenSubKey(subKey);
                if (subSubKey == null) continue;
             

                int certificateHandle;
                // TryParse leaves 0 when a value is missing or not numeric, so a bad handle reads
                // back as 0 instead of failing.
                int.TryParse(subSubKey.GetValue("CertificateHandle", "0").ToString(), out certificateHandle);

                int privateKeyHandle;
                int.TryParse(subSubKey.GetValue("PrivateKeyHandle", "0").ToString(), out privateKeyHandle);

                int publicKeyHandle;
                int.TryParse(subSubKey.GetValue("PublicKeyHandle", "0").ToString(), out publicKeyHandle);

                int test;
                int.TryParse(subSubKey.GetValue("Test", "0").ToString(), out test);

                int slotId;
                int.TryParse(subSubKey.GetValue("SlotId", "0").ToString(), out slotId);

                int sealUsage;
                // SealUsage defaults to "1", so a label saved without it reads as true, while Test
                // defaults to false.
                int.TryParse(subSubKey.GetValue("SealUsage", "1").ToString(), out sealUsage);

                var registryInfo = new NEFaturaRegistryInfo
                                       {
                                           CertificateHandle = certificateHandle,
                                           PrivateKeyHandle = privateKeyHandle,
                                           PublicKeyHandle = publicKeyHandle,
                                           Test = test == 1,
                                           Label = subKey,
                                           SlotId = slotId,
                                           Password = NCipherUtility.Decrypt<AesManaged>(subSubKey.GetValue("Password",null).ToString()),
                                           LibraryPath = subSubKey.GetValue("LibraryPath", "0").ToString(),
                                           IntegratorPassword = subSubKey.GetValue("IntegratorPassword", null)==null? string.Empty : NCipherUtility.Decrypt<AesManaged>(subSubKey.GetValue("IntegratorPassword", null).ToString()),
                                           IntegratorUser = subSubKey.GetValue("IntegratorUser", string.Empty).ToString(),
                                           IntegratorVersion = subSubKey.GetValue("IntegratorVersion", string.Empty).ToString(),
                                           SealUsage = sealUsage == 1,
                                       };
                list.Add(registryInfo);
            }

            return list;
        }

        /// <summary>
        /// HKCU is tried only when the HKLM read throws. If HKLM has the EFatura key but not this
        /// label, null is returned without checking HKCU.
        /// </summary>
        public static NEFaturaRegistryInfo GetEFaturaRegistryInfo(string efaturaSettingsKey)
        {

            try
            {
                return GetRegistryInfo(efaturaSettingsKey, RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32));
            }catch { }

            // Exceptions from the HKCU read reach the caller.
            return GetRegistryInfo(efaturaSettingsKey, Registry.CurrentUser);

        }


        
        /// <summary>
        /// Throws instead of returning null for missing parent keys, so the caller's catch can fall
        /// back to the other hive.
        /// </summary>
        private static NEFaturaRegistryInfo GetRegistryInfo(string efaturaSettingsKey, RegistryKey localKey)
        {
            var list = new List<NEFaturaRegistryInfo>();
            var rootKey = localKey.OpenSubKey(DorlevelKey);
            if (rootKey == null) throw new Exception("Dorlevel Registry Key bulunamadı");

            var efaturaRootKeyName = rootKey.GetSubKeyNames().Where(t => t.Equals("EFatura", StringComparison.InvariantCultureIgnoreCase));
            if (!efaturaRootKeyName.Any()) throw new Exception("Dorlevel EFatura Registry Key bulunamadı");

            var efaturaRootKey = rootKey.OpenSubKey("EFatura");
            if (efaturaRootKey == null)  throw new Exception("Dorlevel EFatura Data_Isletme Registry Key bulunamadı");


            // Key names are case-insensitive, so at most one subkey matches and First() returns
            // it.
            foreach (var subKey in efaturaRootKey.GetSubKeyNames().Where(t => t.Equals(efaturaSettingsKey, StringComparison.InvariantCultureIgnoreCase)))
            {
                var subSubKey = efaturaRootKey.OpenSubKey(subKey);
                if (subSubKey == null) continue;

                int certificateHandle;
                int.TryParse(subSubKey.GetValue("CertificateHandle", "0").ToString(), out certificateHandle);

                int privateKeyHandle;
                int.TryParse(subSubKey.GetValue("PrivateKeyHandle", "0").ToString(), out privateKeyHandle);

                int publicKeyHandle;
                int.TryParse(subSubKey.GetValue("PublicKeyHandle", "0").ToString(), out publicKeyHandle);

                int slotId;
                int.TryParse(subSubKey.GetValue("SlotId", "0").ToString(), out slotId);

                int test;
                int.TryParse(subSubKey.GetValue("Test", "0").ToString(), out test);

                int sealUsage;
                int.TryParse(subSubKey.GetValue("SealUsage", "1").ToString(), out sealUsage);

                var registryInfo = new NEFaturaRegistryInfo
                                       {
                                           CertificateHandle = certificateHandle,
                                           PrivateKeyHandle = privateKeyHandle,
                                           PublicKeyHandle = publicKeyHandle,
                                           Test = test == 1,
                                           Label = subKey,
                                           SlotId = slotId,
                                           Password = NCipherUtility.Decrypt<AesManaged>(subSubKey.GetValue("Password", null).ToString()),
                                           LibraryPath = subSubKey.GetValue("LibraryPath", "0").ToString(),
                                           IntegratorPassword = subSubKey.GetValue("IntegratorPassword", null) == null ? string.Empty : NCipherUtility.Decrypt<AesManaged>(subSubKey.GetValue("IntegratorPassword", null).ToString()),
                                           IntegratorUser = subSubKey.GetValue("IntegratorUser", string.Empty).ToString(),
                                           IntegratorVersion = subSubKey.GetValue("IntegratorVersion", string.Empty).ToString(),
                                           SealUsage = sealUsage == 1
                                       };
                list.Add(registryInfo);
            }

            return list.Count == 0 ? null : list.First();
        }


        
        /// <summary>
        /// The HKLM outcome is discarded, so the result reflects only the HKCU delete.
        /// </summary>
        public static BaseResult DeleteSetting(string efaturaSettingsKey)
        {
            try
            {
                DeleteRegistrySetting(efaturaSettingsKey,RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32));
            }catch { }

            return DeleteRegistrySetting(efaturaSettingsKey, Registry.CurrentUser);
        }

        private static BaseResult DeleteRegistrySetting(string efaturaSettingsKey, RegistryKey localKey)
        {
            try
            {
                var rootKey = localKey.OpenSubKey(DorlevelKey,true);
                if (rootKey == null)
                    return new BaseResult { ResultCode = ResultCodes.Error, ResultMessage = "Dorlevel Registry Key bulunamadı" };

                var efaturaRootKeyName = rootKey.GetSubKeyNames().Where(t => t.Equals("EFatura", StringComparison.InvariantCultureIgnoreCase));
                var efaturaRootKey = rootKey.OpenSubKey("EFatura", RegistryKeyPermissionCheck.ReadWriteSubTree);
                if (efaturaRootKey == null)
                    return new BaseResult { ResultCode = ResultCodes.Error, ResultMessage = "EFatura Registry Key bulunamadı" };

                if (efaturaRootKey.GetSubKeyNames().Any(t => t.Equals(efaturaSettingsKey, StringComparison.InvariantCultureIgnoreCase)))
                {
                    // DeleteSubKey throws when the label has subkeys of its own. The catch returns
                    // that as an Error result.
                    efaturaRootKey.DeleteSubKey(efaturaSettingsKey);
                }
                else
                {
                    return new BaseResult { ResultCode = ResultCodes.Error, ResultMessage = string.Format("{0} Registry Key bulunamadı", efaturaSettingsKey) };
                }

                return new BaseResult { ResultCode = ResultCodes.Success };
            }
            catch (Exception exc)
            {
                return new BaseResult { ResultCode = ResultCodes.Error, ResultMessage = exc.ToString() };
            }
        }

        /// <summary>
        /// Example: index 0 reads characters 0–38 with '&amp;' removed. The file must hold at least
        /// 39 × (index + 1) characters, or Substring throws.
        /// </summary>
        private static string GetPassword(string vtGuvenlikFilePath, string dbUser, int vtGuvenlikIndex)
        {
            var fileContent = File.ReadAllText(vtGuvenlikFilePath);

            var sunucuAdi = fileContent.Substring(39 * vtGuvenlikIndex, 39).Replace("&", "");

            var md5 = MD5.Create();
            var dbPassword = string.Format("{0}_DBLoginSec_{1}", dbUser, sunucuAdi);
            // Upper-casing before hashing makes the result independent of the case of the user and
            // server names.
            dbPassword = dbPassword.ToUpper(CultureInfo.InvariantCulture);
            var inputBytes = md5.ComputeHash(Encoding.ASCII.GetBytes(dbPassword));

            var result = new StringBuilder();
            for (var i = 0; i < inputBytes.Length; i++)
            {
                // "X2" gives 32 upper-case hex characters for the 16-byte MD5 hash.
                result.Append(inputBytes[i].ToString("X2"));
            }

            var htmHexEntry = result.ToString();

            var htmHexEntryDbPassword = new StringBuilder();

            int i0;

            // A leading digit d becomes the letter 'A'+d, so '3' becomes 'D'. A leading letter is
            // kept.
            if (int.TryParse(htmHexEntry[0].ToString(), out i0))
            {
                htmHexEntry = htmHexEntry.Remove(0, 1);
                var c = Encoding.ASCII.GetChars(new [] {Convert.ToByte(i0 + 65)});
                htmHexEntry = htmHexEntry.Insert(0, c[0].ToString());
            }

            // Builds 16 characters: even i takes character i, and odd i takes character 30−i (i=1
            // takes 29, i=3 takes 27).
            for (var i = 0; i < htmHexEntry.Length / 2; i++)
            {
                htmHexEntryDbPassword.Append(i % 2 == 0 ? htmHexEntry[i] : htmHexEntry[htmHexEntry.Length - 1 - (i + 1)]);
            }

            return htmHexEntryDbPassword.ToString();
        }

    }
}
