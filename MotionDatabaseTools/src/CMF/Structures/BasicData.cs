using System;
using MotionDatabaseTools.Internal.CMF.Attributes;
using MotionDatabaseTools.Internal.Utilities.Attributes;

namespace MotionDatabaseTools.Internal.CMF.Structures
{
    // Handles parsing to the CMF format
    // Note that this structure is designed to support parsing in a copypasta way to the native code
    internal class BasicData
    {
        //00 02
        [ConverterPropertyNameTarget("MotorTypeID")]
        public Int16 MotorType { get; set; }

        // 03 03
        [CMFOptional]
        [ConverterSkipProperty]
        public Int32 Revision { get; set; }

        // 04 05
        [CMFOptional]
        public Int32 MotorID { get; set; }

        // 06 06
        public float MotorUnits { get; set; }

        // 07 07 New in v3 required
        public byte MotorPolarity { get; set; }

        // 08 08
        public Double RatedVoltage { get; set; }
        // 09 09
        public Double RatedCurrent { get; set; }
        // 10 10
        public Double PeakCurrent { get; set; }
        // 11 11
        public Double RatedPower { get; set; }
        // 12 12
        public Double OverloadLimit { get; set; }
        // 13 13
        public Boolean IntegralThermostat { get; set; }
        // 14 14
        public Int32 Cthwa { get; set; }
        // 15 15
        public Double Rthwa { get; set; }
        // 16 16 New in v1
        [CMFOptional]
        public Double MtrMaxWindingTemp { get; set; }
        // 17 17 17 17
        [CMFValidateMaxStringLength(64)]
        public String CatalogNumber { get; set; } = string.Empty;

        // 18 18
        [ConverterSkipProperty]
        public String MotorFamilies { get; set; } = string.Empty;

        // 19 19 19
        [ConverterSkipProperty]
        public String MotorFamilyId { get; set; } = "0";

        // 20 20
        [CMFOptional]
        [ConverterSkipProperty]
        public String DriveTypeIds { get; set; } = "0";

        // 21 21
        [CMFOptional]
        [ConverterSkipProperty]
        public String DriveFwMajorRevs { get; set; } = "0";
        // 22 22
        [CMFOptional]
        [ConverterSkipProperty]
        public String DriveFwMinorRevs { get; set; } = "0";
        // 23 
        public Int32 LoadTypeID { get; set; }

        // 24
        [CMFOptional]
        public Int32 OldFormatMotorID { get; set; }

        // 25
        [CMFOptional]
        [CMFConvertFunction(CMFConverter.BlobData)]
        public Byte[] BlobData { get; set; } = new Byte[256];
    }
}
