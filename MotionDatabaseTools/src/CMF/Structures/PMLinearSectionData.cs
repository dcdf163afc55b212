using System;
using System.Collections.Generic;
using MotionDatabaseTools.Internal.CMF.Attributes;
using MotionDatabaseTools.Internal.Utilities.Attributes;

namespace MotionDatabaseTools.Internal.CMF.Structures
{
    // Handles parsing to the CMF format
    // Note that this structure is designed to support parsing in a copypasta way to the native code
    internal class PMLinearSectionData
    {
        //00
        public Double Resistance { get; set; }
        //01
        public Double Inductance { get; set; }
        //03
        [CMFConvertFunction(CMFConverter.CompatibleMotorIds)]
        [ConverterSkipProperty]
        public List<Int32> CompatibleMoverMtrIds { get; set; } = new List<Int32>();
    }
}
