using System;
using System.Security.Cryptography;
using System.Text;

namespace EFaturaContracts
{
    /// <summary>
    /// Encrypts and decrypts the passwords kept in the registry settings (UTF-8 text, Base64
    /// ciphertext) with a symmetric algorithm whose key and IV are derived from this product's own
    /// passphrase and salt.
    /// </summary>
    public static class NCipherUtility
    {
        private const string Passphrase = "EFaturaContracts.NRegistry";
        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("Dorlevel.EFatura.Ayarlar");
        private const int Iterations = 1000;

        public static string Encrypt<T>(string plainText) where T : SymmetricAlgorithm, new()
        {
            using (var algorithm = CreateAlgorithm<T>())
            using (var encryptor = algorithm.CreateEncryptor())
            {
                var bytes = Encoding.UTF8.GetBytes(plainText);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        /// <summary>
        /// An empty value, which SaveEFaturaInfo stores for a missing integrator password, gives
        /// an empty text.
        /// </summary>
        public static string Decrypt<T>(string cipherText) where T : SymmetricAlgorithm, new()
        {
            if (string.IsNullOrEmpty(cipherText))
                return string.Empty;

            using (var algorithm = CreateAlgorithm<T>())
            using (var decryptor = algorithm.CreateDecryptor())
            {
                var bytes = Convert.FromBase64String(cipherText);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        private static T CreateAlgorithm<T>() where T : SymmetricAlgorithm, new()
        {
            var algorithm = new T();
            using (var derive = new Rfc2898DeriveBytes(Passphrase, Salt, Iterations))
            {
                algorithm.Key = derive.GetBytes(algorithm.KeySize / 8);
                algorithm.IV = derive.GetBytes(algorithm.BlockSize / 8);
            }
            return algorithm;
        }
    }
}
