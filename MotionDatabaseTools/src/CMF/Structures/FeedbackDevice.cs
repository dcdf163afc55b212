/*
 * Holds one feedback device section built by CMFObjectBuilder. SILRating and SafetySingleTurnRes
 * are parsed only from version 4 files. For versions 0 to 3 they are skipped, and the conversion
 * method fills them in afterwards.
 */
using System;
using MotionDatabaseTools.Internal.CMF.Attributes;
using MotionDatabaseTools.Internal.Utilities.Attributes;

namespace MotionDatabaseTools.Internal.CMF.Structures
{
    // Handles parsing to the CMF format
    // Note that this structure is designed to support parsing in a copypasta way to the native code
    internal class FeedbackDevice
    {
        // 00
        [CMFValidateMaxStringLength(50)]
        public String Name { get; set; } = string.Empty;
        // 01
        public Int32 FeedbackTypeID { get; set; }
        // 02
        public Int32 SingleTurnResolution { get; set; }
        // 03
        public Int32 MultiTurnResolution { get; set; }
        // 04
        public Double DeviceLength { get; set; }
        // 05
        public Int16 DataLength { get; set; }
        // 06
        public Int16 LDTType { get; set; }
        // 07
        public Int16 LDTRecirculations { get; set; }
        // 08
        [VersionRange(4, UInt32.MaxValue)]
        public Int16 SILRating { get; set; }
        // 09
        [VersionRange(4, UInt32.MaxValue)]
        [ConverterPropertyNameTarget("SafetySingleTurnResolution")]
        public Int32 SafetySingleTurnRes { get; set; }

        /// <summary>
        /// Invoked by BuildObject only for file versions 0 to 3, and after all properties are
        /// parsed, because it reads Name and SingleTurnResolution.
        /// </summary>
        [CMFConversionCode()]
        [VersionRange(0, 3)]
        public void ConversionCodeForSafety()
        {
            // Two exact, case-sensitive device names get fixed safety values.
            if (Name == "Stegmann EKM SIL2")
            {
                SILRating = 2;
                SafetySingleTurnRes = 512;
            }
            else if (Name == "Stegmann EFM_23_SIL2")
            {
                SILRating = 2;
                SafetySingleTurnRes = 4096;
            }
            else
            {
                // Any other device copies its resolution, so 1024 gives 1024, and SILRating stays
                // 0.
                SafetySingleTurnRes = SingleTurnResolution;
            }
        }
    }
}
