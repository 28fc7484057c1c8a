/*
 * Exposes device and signing operations as console commands. Each method decodes its Base64 inputs
 * and calls NDevice. It serializes the result object with Helpers, Base64-encodes it and prints it
 * as one line on standard output, so results are read back from stdout rather than returned.
 */
using EFaturaContracts;
using EFaturaContracts.Result;
using System;
using System.Xml.Xsl;

namespace EFaturaConsole
{
    public static class DeviceProvider
    {
        public static void GetDeviceInfo(string registryKey)
        {
            // registryKey is the Base64 text of a serialized NSignatureSettings. The as cast gives
            // null instead of throwing when the bytes deserialize to another type, and that null
            // is passed on to NDevice.
            var signatureSettings = Helpers.ByteArrayToObject(Convert.FromBase64String(registryKey)) as NSignatureSettings;
            var result = NDevice.GetDeviceInfoUsingSignatureSettings(signatureSettings);
            
            Console.WriteLine(Convert.ToBase64String(Helpers.ObjectToByteArray(result)));
        }

        public static void SignData(string data, string registryKey)
        {
            // data is also Base64 text, and the decoded raw bytes are what get signed with the
            // deserialized settings.
            var dataByte = Convert.FromBase64String(data);
            var signatureSettings = Helpers.ByteArrayToObject(Convert.FromBase64String(registryKey)) as NSignatureSettings;
            var result = NDevice.SignData(dataByte, signatureSettings);

            Console.WriteLine(Convert.ToBase64String(Helpers.ObjectToByteArray(result)));
        }

        public static void GetLibraryInfo(string path)
        {
            var libraryInfo = NDevice.GetLibraryInfo(path);
            Console.WriteLine(Convert.ToBase64String(Helpers.ObjectToByteArray(libraryInfo)));
        }

        public static void GetDeviceInfoByPassword(string path, string password)
        {
            GetDeviceInfoResult libraryInfo = NDevice.GetDeviceInfo(path, password);
            Console.WriteLine(Convert.ToBase64String(Helpers.ObjectToByteArray(libraryInfo)));
        }

        public static void GetSlotInfo(string path, string password, int slotId)
        {
            GetSlotInfoResult libraryInfo = NDevice.GetSlotInfo(path, password, slotId);
            Console.WriteLine(Convert.ToBase64String(Helpers.ObjectToByteArray(libraryInfo)));
        }
    }
}
