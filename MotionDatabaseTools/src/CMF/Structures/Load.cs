using System;
using MotionDatabaseTools.Internal.CMF.Attributes;

namespace MotionDatabaseTools.Internal.CMF.Structures
{
    // Handles parsing to the CMF format
    // Note that this structure is designed to support parsing in a copypasta way to the native code
    internal class Load
    {
        // 00
        [CMFValidateMaxStringLength(50)]
        public string Name { get; set; } = string.Empty;
        // 01
        public Int32 TransmissionInputRevs { get; set; }
        // 02
        public Int32 TransmissionOutputRevs { get; set; }
        // 03
        public Boolean IntegralLimitSwitch { get; set; }
        // 04
        public Double Lead { get; set; }
        //05
        [CMFConvertFunction(CMFConverter.Any)]
        public Double LoadRatio { get; set; }
    }
}
