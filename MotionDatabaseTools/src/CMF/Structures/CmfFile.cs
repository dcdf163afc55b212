using System;
using MotionDatabaseTools.Internal.CMF.Attributes;

namespace MotionDatabaseTools.Internal.CMF.Structures
{
    // Handles parsing to the CMF format
    // Note that this structure is designed to support parsing in a copypasta way to the native code
    internal class CmfFile
    {
        // 00
        public UInt16 Version { get; set; } = 5;

        // 01
        public Int16 SerialNum { get; set; }

        // 02
        public Int32 ZKey { get; set; }

        // 03
        [CMFOptional]
        public String Date { get; set; } = string.Empty;

        // 04
        [CMFOptional]
        public String Producer { get; set; } = string.Empty;
    } 
}
