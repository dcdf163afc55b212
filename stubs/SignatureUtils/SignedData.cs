// Stand-in for the maker's signing library (SignatureUtils): the data that a motor signature
// covers is hashed as its XML serialization.
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace SignatureUtils.SigningTool
{
    public abstract class SignedData
    {
        /// <summary>
        /// SHA-256 digest of this object's XML serialization.
        /// </summary>
        public byte[] GetHash()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new XmlSerializer(GetType()).Serialize(stream, this);
                return SHA256.HashData(stream.ToArray());
            }
        }
    }
}
