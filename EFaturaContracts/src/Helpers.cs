/*
 * ObjectToByteArray and ByteArrayToObject each build a new BinaryFormatter through
 * CreateFormatter. That formatter registers one SigningObjectSurrogate for the three signing
 * types, so writing and reading handle them the same way. When writing, the surrogate stores
 * HandleId and Label, plus either the certificate's raw bytes or the key's RSA modulus and
 * exponent. When reading, it fills the object back from those same names.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace EFaturaContracts
{
    /// <summary>
    /// The binary form in which settings and results are passed between the console and its
    /// caller. Certificates and keys, which are not serializable themselves, go as their encoded
    /// certificate and RSA public parts.
    /// </summary>
    public static class Helpers
    {
        public static byte[] ObjectToByteArray(object obj)
        {
            using (var stream = new MemoryStream())
            {
                CreateFormatter().Serialize(stream, obj);
                // ToArray copies only the bytes written, not the stream's whole buffer.
                return stream.ToArray();
            }
        }

        public static object ByteArrayToObject(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
            {
                return CreateFormatter().Deserialize(stream);
            }
        }

        private static BinaryFormatter CreateFormatter()
        {
            // The surrogates are registered under this same context that the formatter uses; the
            // selector picks a surrogate only for a matching context.
            var context = new StreamingContext(StreamingContextStates.All);
            var selector = new SurrogateSelector();
            var surrogate = new SigningObjectSurrogate();
            selector.AddSurrogate(typeof(NCertificate), context, surrogate);
            selector.AddSurrogate(typeof(NPrivateKey), context, surrogate);
            selector.AddSurrogate(typeof(NPublicKey), context, surrogate);
            return new BinaryFormatter(selector, context);
        }

        /// <summary>
        /// Writes and reads NCertificate, NPrivateKey and NPublicKey field by field.
        /// </summary>
        private sealed class SigningObjectSurrogate : ISerializationSurrogate
        {
            public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
            {
                if (obj is NCertificate certificate)
                {
                    info.AddValue("HandleId", certificate.HandleId);
                    info.AddValue("Label", certificate.Label);
                    // A missing certificate is written as null RawData and comes back as a null
                    // SignerCertificate.
                    info.AddValue("RawData", certificate.SignerCertificate == null ? null : certificate.SignerCertificate.RawData);
                    return;
                }

                // Any object that is not a certificate is handled as a private key, or else as a
                // public key. Only the modulus and exponent of its RSA parameters are written.
                var privateKey = obj as NPrivateKey;
                var publicKey = obj as NPublicKey;
                var rsa = privateKey != null ? privateKey.RsaParameters : publicKey.RsaParameters;
                info.AddValue("HandleId", privateKey != null ? privateKey.HandleId : publicKey.HandleId);
                info.AddValue("Label", privateKey != null ? privateKey.Label : publicKey.Label);
                info.AddValue("Modulus", rsa.Modulus);
                info.AddValue("Exponent", rsa.Exponent);
            }

            public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
            {
                // HandleId and Label are read first because all three types store them under the
                // same names.
                var handleId = info.GetInt32("HandleId");
                var label = info.GetString("Label");
                if (obj is NCertificate certificate)
                {
                    var rawData = (byte[])info.GetValue("RawData", typeof(byte[]));
                    certificate.HandleId = handleId;
                    certificate.Label = label;
                    // X509Certificate2 parses the stored raw bytes back into a certificate.
                    certificate.SignerCertificate = rawData == null ? null : new X509Certificate2(rawData);
                    return certificate;
                }

                // Only Modulus and Exponent are set; every other RSAParameters field stays null
                // after reading.
                var rsa = new RSAParameters
                {
                    Modulus = (byte[])info.GetValue("Modulus", typeof(byte[])),
                    Exponent = (byte[])info.GetValue("Exponent", typeof(byte[]))
                };
                if (obj is NPrivateKey privateKey)
                {
                    privateKey.HandleId = handleId;
                    privateKey.Label = label;
                    privateKey.RsaParameters = rsa;
                    return privateKey;
                }

                // Any object reaching this point is cast to NPublicKey, the one registered type
                // left.
                var publicKey = (NPublicKey)obj;
                publicKey.HandleId = handleId;
                publicKey.Label = label;
                publicKey.RsaParameters = rsa;
                // The filled object is returned for the formatter to use as the deserialized
                // value.
                return publicKey;
            }
        }
    }
}
