using System.Security.Cryptography;

namespace MotionDatabaseTools.Internal.CMF.Verification
{
    /// <summary>
    /// Interface around providing the public key used to check signatures.
    /// </summary>
    internal interface IKeyProvider
    {
        /// <summary>
        /// The returned RSA key is used to check motor signatures.
        /// May return null, which the verifier reports as a missing key.
        /// </summary>
        RSA GetPublicKey();
    }
}
