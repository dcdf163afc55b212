using System.Security.Cryptography;

namespace MotionDatabaseTools.Internal.CMF.Verification
{
    internal interface IKeyProvider
    {
        /// <summary>
        /// May return null, which the verifier reports as a missing key.
        /// </summary>
        RSA GetPublicKey();
    }
}
