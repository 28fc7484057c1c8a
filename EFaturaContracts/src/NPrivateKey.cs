using System.Security.Cryptography;

namespace EFaturaContracts
{
    /// <summary>
    /// A token private key whose RsaParameters carry only modulus and public exponent.
    /// </summary>
    public class NPrivateKey
    {
        public int HandleId { get; set; }
        public string Label { get; set; }
        public RSAParameters RsaParameters { get; set; }
    }
}
