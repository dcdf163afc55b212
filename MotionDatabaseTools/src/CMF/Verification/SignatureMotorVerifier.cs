/*
 * Checks a motor's Signature in two steps. It rebuilds the signed data with the converter chosen
 * by Signature.Version and compares that data's hash with the stored Hash. It then verifies
 * SignatureValue over that hash with the provider's RSA public key. The verifier disposes its key
 * provider.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.XPath;
using System.Xml;
using MotionDatabaseTools.Internal.CMF.Structures;
using MotionDatabaseTools.Internal.Exceptions;
using MotionDatabaseTools.Internal.FormatConverter;

namespace MotionDatabaseTools.Internal.CMF.Verification
{
    internal class SignatureMotorVerifier : IMotorVerifier, IDisposable
    {
        private readonly XmlNamespaceManager nsmgr_;
        private Boolean isDisposed_ = false;

        private IKeyProvider keyProvider_ = new EmbeddedKeyProvider();

        public SignatureMotorVerifier()
        {
            nsmgr_ = new XmlNamespaceManager(new NameTable());
            nsmgr_.AddNamespace("ns", "http://www.w3.org/2000/09/xmldsig#");
        }

        public Boolean Verify(Motor motor)
        {
            var signature = motor.Signature;
            if (signature == null)
            {
                // A missing signature counts as a failed verification, not an error.
                return false;
            }

            var publicKey = keyProvider_.GetPublicKey();
            if (publicKey == null)
            {
                throw new CustomMotorFileImportToolException("Failed to find public key.");
            }

            SignatureUtils.SigningTool.SignedData docToValidate = null;

            switch (signature.Version)
            {
                case 0:
                    docToValidate = FormatConverter.FormatConverter.ConvertDataV0(motor);
                    break;
                case 1:
                    docToValidate = FormatConverter.FormatConverter.ConvertDataV1(motor);
                    break;
                // Versions other than 0 and 1 leave docToValidate null, which throws below.
                default:
                    break;
            }

            if (docToValidate == null)
            {
                throw new CustomMotorFileImportToolException("Unsupported version of the signature.");
            }

            var hashInSignature = signature.Hash;
            // Comparing the recomputed hash with the stored one ties the signature to this motor's
            // data, since VerifyHash alone would only prove that the stored hash was signed.
            var hashOfXml = docToValidate.GetHash();

            // Compare hashes
            if (!hashInSignature.SequenceEqual(hashOfXml))
            {
                return false;
            }

            var valueInSignature = signature.SignatureValue;
            // Uses SHA-256 with PKCS#1 v1.5 padding, and at this point the recomputed hash equals
            // the stored one.
            return publicKey.VerifyHash(hashOfXml, valueInSignature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }

        /// <summary>
        /// Calls after the first do nothing. The key provider is disposed only if it implements
        /// IDisposable.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (!isDisposed_)
            {
                if (disposing)
                {
                    (keyProvider_ as IDisposable)?.Dispose();
                    keyProvider_ = null;
                }
                
                isDisposed_ = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
