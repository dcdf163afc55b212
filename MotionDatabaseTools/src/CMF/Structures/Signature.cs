using System;
using MotionDatabaseTools.Internal.CMF.Attributes;

namespace MotionDatabaseTools.Internal.CMF.Structures
{
    // Handles parsing to the CMF format
    // Note that this structure is designed to support parsing in a copypasta way to the native code
    internal class Signature
    {
        /// <summary>
        /// Signature and Hash use the blob converter rather than the common parser for their type.
        /// </summary>
        [CMFConvertFunction(CMFConverter.BlobData)]
        public Byte[] SignatureValue { get; set; }

        [CMFConvertFunction(CMFConverter.BlobData)]
        public Byte[] Hash { get; set; }

        public Int32 Version { get; set; }
    }
}
