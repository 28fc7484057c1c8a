using System.Runtime.InteropServices;

namespace EFaturaContracts
{
    /// <summary>
    /// One company's signing settings. Label is its subkey name under EFatura and is matched
    /// case-insensitively.
    /// </summary>
    [ComVisible(false)]
    public class NEFaturaRegistryInfo
    {
        public string Label { get; set; }

        public int CertificateHandle { get; set; }

        public int PrivateKeyHandle { get; set; }

        public int PublicKeyHandle { get; set; }

        public int SlotId { get; set; }

        public string LibraryPath { get; set; }

        /// <summary>
        /// Holds the decrypted value after a read, but the value to be saved must already be
        /// encrypted.
        /// </summary>
        public string Password { get; set; }

        public bool Test { get; set; }

        public bool SealUsage { get; set; }

        public string IntegratorUser { get; set; }

        public string IntegratorPassword { get; set; }

        public string IntegratorVersion { get; set; }
    }
}
