using System.Security.Cryptography.X509Certificates;

namespace EFaturaContracts
{
    /// <summary>
    /// A certificate read from the token; HandleId holds its object handle cast to int.
    /// </summary>
    public class NCertificate
    {
        public int HandleId { get; set; }
        public string Label { get; set; }
        public X509Certificate2 SignerCertificate { get; set; }
    }
}
