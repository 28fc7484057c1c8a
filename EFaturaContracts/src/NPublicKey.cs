using System.Security.Cryptography;

namespace EFaturaContracts
{
    /// <summary>
    /// A token RSA public key whose RsaParameters carry only modulus and exponent.
    /// </summary>
    public class NPublicKey
    {
        public int HandleId { get; set; }
        public string Label { get; set; }
        public RSAParameters RsaParameters { get; set; }
    }
}
