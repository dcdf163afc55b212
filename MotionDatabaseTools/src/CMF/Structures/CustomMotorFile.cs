using System.Collections.Generic;
using MotionDatabaseTools.Internal.CMF.Attributes;

namespace MotionDatabaseTools.Internal.CMF.Structures
{
    // Handles parsing to the CMF format
    // Note that this structure is designed to support parsing in a copypasta way to the native code
    internal class CustomMotorFile
    {
        /// <summary>
        /// Root attributes; Version here decides which versioned fields and conversions apply to
        /// every motor.
        /// </summary>
        public CmfFile CmfFile { get; set; }

        /// <summary>
        /// Starts empty so Read can add motors without a null check.
        /// </summary>
        public List<Motor> Motors { get; set; } = new List<Motor>();
    }
}
