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
        /// </summary>
        RSA GetPublicKey();
    }
}
