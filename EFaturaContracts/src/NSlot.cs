using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using EFaturaContracts.Native;
using EFaturaContracts.Pkcs;

namespace EFaturaContracts
{
    /// <summary>
    /// A slot with its token and the signing objects found on it. Each Find method assigns a new
    /// list, so the results of an earlier search are dropped.
    /// </summary>
    [Serializable]
    public class NSlot
    {
        #region Properties

        public int SlotId { get; set; }

        public string SlotDescription { get; set; }

        /// <summary>
        /// The description, then the id; e.g. description "Reader" with id 2 gives "Reader-2".
        /// </summary>
        public string DisplayValue
        {
            get { return string.Format("{0}-{1}", SlotDescription, SlotId); }
        }

        public NToken Token { get; set; }

        public List<NCertificate> SignerCertificates { get; set; }

        public List<NPrivateKey> SignerPrivateKeys { get; set; }

        public List<NPublicKey> SignerPublicKeys { get; set; }

        #endregion

        #region Search Signature Objects

        /// <summary>
        /// Scans the whole token with attribute templates instead of using known handles.
        /// </summary>
        public void FindSignatureObjects(Session session)
        {
            FindCertificates(session);
            FindPrivateKeys(session);
            FindPublicKeys(session);
        }

        /// <summary>
        /// Loads only the objects whose handles are stored in the registry info, so each list ends
        /// with at most one entry.
        /// </summary>
        public void FindSignatureObjects(Session session, NEFaturaRegistryInfo registryInfo)
        {
            FindCertificates(session, registryInfo.CertificateHandle);
            FindPrivateKeys(session, registryInfo.PrivateKeyHandle);
            FindPublicKeys(session, registryInfo.PublicKeyHandle);
        }

        /// <summary>
        /// Same as the registry overload, but the handles come from the signing settings.
        /// </summary>
        public void FindSignatureObjects(Session session, NSignatureSettings settings)
        {
            FindCertificates(session, settings.CertificateHandle);
            FindPrivateKeys(session, settings.PrivateKeyHandle);
            FindPublicKeys(session, settings.PublicKeyHandle);
        }

        #endregion

        #region Search Methods

        /// <summary>
        /// Keeps only X.509 certificates whose first key-usage extension includes DigitalSignature.
        /// A certificate with no key-usage extension is skipped.
        /// </summary>
        public void FindCertificates(Session session)
        {
            SignerCertificates = new List<NCertificate>();

            // The template matches on certificate type alone, so every X.509 object is read before
            // filtering.
            List<ObjectAttribute> searchTemplate = new List<ObjectAttribute>() { new ObjectAttribute(CKA.CKA_CERTIFICATE_TYPE, (uint)CKC.CKC_X_509) };
            List<ObjectHandle> foundObjects = session.FindAllObjects(searchTemplate);

            foreach (var oh in foundObjects)
            {
                ObjectHandle currentHandle = new ObjectHandle(oh.ObjectId);
                // The initializer depends on this order: index 0 is the encoded value, index 1 the
                // label.
                List<CKA> attributes = new List<CKA>() { CKA.CKA_VALUE, CKA.CKA_LABEL };
                List<ObjectAttribute> attributeValues = session.GetAttributeValue(currentHandle, attributes);

                if (attributeValues != null)
                {
                    // NUL characters at either end of the label are removed. Value bytes that do
                    // not parse as a certificate make the constructor throw.
                    NCertificate certificate = new NCertificate()
                    {
                        HandleId = (int)oh.ObjectId,
                        Label = attributeValues[1].GetValueAsString().Trim("\0".ToCharArray()),
                        SignerCertificate = new X509Certificate2(attributeValues[0].GetValueAsByteArray())
                    };

                    var keyUsageExtensions = certificate.SignerCertificate.Extensions.OfType<X509KeyUsageExtension>();

                    // Reuses the sequence when it is already an array, so it is not enumerated
                    // twice.
                    var keyUsageExtensions1 = keyUsageExtensions as X509KeyUsageExtension[] ?? keyUsageExtensions.ToArray();
                    if (!keyUsageExtensions1.Any())
                        continue;

                    if (keyUsageExtensions1.First().KeyUsages.HasFlag(X509KeyUsageFlags.DigitalSignature))
                    {
                        SignerCertificates.Add(certificate);
                    }
                }
            }
        }

        /// <summary>
        /// Lists only RSA private keys marked for signing. Only modulus and public exponent are
        /// requested; no private components are read.
        /// </summary>
        public void FindPrivateKeys(Session session)
        {
            SignerPrivateKeys = new List<NPrivateKey>();

            List<ObjectAttribute> searchTemplate = new List<ObjectAttribute>() { new ObjectAttribute(CKA.CKA_KEY_TYPE, (uint)CKK.CKK_RSA), new ObjectAttribute(CKA.CKA_CLASS, (uint)CKO.CKO_PRIVATE_KEY), new ObjectAttribute(CKA.CKA_SIGN, true) };
            List<ObjectHandle> foundObjects = session.FindAllObjects(searchTemplate);

            foreach (var oh in foundObjects)
            {
                ObjectHandle currentHandle = new ObjectHandle(oh.ObjectId);
                // Index 0 is the modulus, 1 the exponent, 2 the label; the initializer below
                // relies on this order.
                List<CKA> attributes = new List<CKA>() { CKA.CKA_MODULUS, CKA.CKA_PUBLIC_EXPONENT, CKA.CKA_LABEL };
                List<ObjectAttribute> attributeValues = session.GetAttributeValue(currentHandle, attributes);

                // A null attribute list skips this object.
                if (attributeValues != null)
                {
                    NPrivateKey key = new NPrivateKey()
                    {
                        HandleId = (int)oh.ObjectId,
                        Label = attributeValues[2].GetValueAsString().Trim("\0".ToCharArray()),
                        RsaParameters = new System.Security.Cryptography.RSAParameters() { Modulus = attributeValues[0].GetValueAsByteArray(), Exponent = attributeValues[1].GetValueAsByteArray() }
                    };

                    SignerPrivateKeys.Add(key);
                }
            }
        }

        /// <summary>
        /// Mirrors FindPrivateKeys for RSA public keys marked for verification.
        /// </summary>
        public void FindPublicKeys(Session session)
        {
            SignerPublicKeys = new List<NPublicKey>();

            List<ObjectAttribute> searchTemplate = new List<ObjectAttribute>() { new ObjectAttribute(CKA.CKA_KEY_TYPE, (uint)CKK.CKK_RSA), new ObjectAttribute(CKA.CKA_CLASS, (uint)CKO.CKO_PUBLIC_KEY), new ObjectAttribute(CKA.CKA_VERIFY, true) };
            List<ObjectHandle> foundObjects = session.FindAllObjects(searchTemplate);

            foreach (var oh in foundObjects)
            {
                ObjectHandle currentHandle = new ObjectHandle(oh.ObjectId);
                List<CKA> attributes = new List<CKA>() { CKA.CKA_MODULUS, CKA.CKA_PUBLIC_EXPONENT, CKA.CKA_LABEL };
                List<ObjectAttribute> attributeValues = session.GetAttributeValue(currentHandle, attributes);

                if (attributeValues == null)
                    continue;

                NPublicKey key = new NPublicKey()
                {
                    HandleId = (int)oh.ObjectId,
                    Label = attributeValues[2].GetValueAsString().Trim("\0".ToCharArray()),
                    RsaParameters = new System.Security.Cryptography.RSAParameters() { Modulus = attributeValues[0].GetValueAsByteArray(), Exponent = attributeValues[1].GetValueAsByteArray() }
                };

                SignerPublicKeys.Add(key);
            }
        }

        /// <summary>
        /// Loads one certificate by its stored handle. Unlike the full search, no key-usage filter
        /// is applied.
        /// </summary>
        public void FindCertificates(Session session, int certHandle)
        {
            List<ObjectAttribute> searchTemplate = new List<ObjectAttribute>() { new ObjectAttribute((uint)CKA.CKA_VALUE, (uint)certHandle) };
            List<ObjectHandle> foundObjects = session.FindAllObjects(searchTemplate);

            SignerCertificates = new List<NCertificate>();
            // In the default unchecked context, casting the stored int back to uint restores the
            // original handle even when it is negative; e.g. -1 becomes 4294967295.
            var currentHandle = new ObjectHandle((uint)certHandle);
            List<CKA> attributes = new List<CKA>() { CKA.CKA_VALUE, CKA.CKA_LABEL };
            var attributeValues = session.GetAttributeValue(currentHandle, attributes);

            // An empty attribute list leaves SignerCertificates empty rather than null.
            if (attributeValues.Count == 0)
                return;

            NCertificate certificate = new NCertificate()
            {
                HandleId = (int)currentHandle.ObjectId,
                Label = attributeValues[1].GetValueAsString().Trim("\0".ToCharArray()),
                SignerCertificate = new X509Certificate2(attributeValues[0].GetValueAsByteArray())
            };

            SignerCertificates.Add(certificate);

        }

        /// <summary>
        /// Loads one private key by its stored handle. The list is reset first, so a null attribute
        /// result leaves it empty.
        /// </summary>
        public void FindPrivateKeys(Session session, int privateHandle)
        {
            SignerPrivateKeys = new List<NPrivateKey>();

            ObjectHandle currentHandle = new ObjectHandle((uint)privateHandle);
            List<CKA> attributes = new List<CKA>() { CKA.CKA_MODULUS, CKA.CKA_PUBLIC_EXPONENT, CKA.CKA_LABEL };
            List<ObjectAttribute> attributeValues = session.GetAttributeValue(currentHandle, attributes);

            if (attributeValues == null)
                return;

            NPrivateKey key = new NPrivateKey()
            {
                HandleId = (int)currentHandle.ObjectId,
                Label = attributeValues[2].GetValueAsString().Trim("\0".ToCharArray()),
                RsaParameters = new System.Security.Cryptography.RSAParameters() { Modulus = attributeValues[0].GetValueAsByteArray(), Exponent = attributeValues[1].GetValueAsByteArray() }
            };

            SignerPrivateKeys.Add(key);
        }

        /// <summary>
        /// The public-key counterpart of the handle-based private-key lookup, with the same
        /// attribute order.
        /// </summary>
        public void FindPublicKeys(Session session, int publicHandle)
        {
            SignerPublicKeys = new List<NPublicKey>();

            ObjectHandle currentHandle = new ObjectHandle((uint)publicHandle);
            List<CKA> attributes = new List<CKA>() { CKA.CKA_MODULUS, CKA.CKA_PUBLIC_EXPONENT, CKA.CKA_LABEL };
            List<ObjectAttribute> attributeValues = session.GetAttributeValue(currentHandle, attributes);

            if (attributeValues == null)
                return;

            NPublicKey key = new NPublicKey()
            {
                HandleId = (int)currentHandle.ObjectId,
                Label = attributeValues[2].GetValueAsString().Trim("\0".ToCharArray()),
                RsaParameters = new System.Security.Cryptography.RSAParameters() { Modulus = attributeValues[0].GetValueAsByteArray(), Exponent = attributeValues[1].GetValueAsByteArray() }
            };

            SignerPublicKeys.Add(key);
        }

        #endregion
    }
}
