using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace MotionDatabaseTools.Internal.CMF.Verification
{
    /// <summary>
    /// Supplies the RSA public key from the certificate embedded in this assembly; the key is owned
    /// here and disposed with the provider.
    /// </summary>
    internal class EmbeddedKeyProvider : IKeyProvider, IDisposable
    {
        private RSA publicKey_;
        private Boolean isDisposed_ = false;

        public RSA GetPublicKey()
        {
            return publicKey_;
        }

        /// <summary>
        /// The resource name must match the embedded file's manifest name exactly, or the stream is
        /// null and CopyTo throws.
        /// </summary>
        private static X509Certificate2 GetCertificate()
        {
            var assembly = Assembly.GetExecutingAssembly();
            var resourceName = $"MotionDatabaseTools.TestPublicCertificate.crt";

            // Copy the file from stream to a memory stream then read all data
            // Have to do this to keep Binary.Release and Binary.Debug from having the GetManifestResourceStream returning null
            // We decided its not worth the effort to figure out why this is the case, so we copy the stream and everything works as expected
            using (var stream = assembly.GetManifestResourceStream(resourceName))
            using (var ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return new X509Certificate2(ms.ToArray());
            }
        }

        protected virtual void Dispose(Boolean disposing)
        {
            if (!isDisposed_)
            {
                if (disposing)
                {
                    publicKey_?.Dispose();
                    publicKey_ = null;
                }

                isDisposed_ = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public EmbeddedKeyProvider()
        {
            // Loaded once at construction; GetPublicKey returns null after Dispose.
            publicKey_ = GetCertificate()?.GetRSAPublicKey();
        }
    }
}
