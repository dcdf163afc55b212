/*
 * Attaches an inclusive uint version range to a class, method or property and tests versions
 * against it.
 */
using System;

namespace MotionDatabaseTools.Internal.Utilities.Attributes
{
    [AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Method | System.AttributeTargets.Property,
    Inherited = true, AllowMultiple = false)]
    internal sealed class VersionRangeAttribute : Attribute
    {
        private readonly uint minimumVersion_;
        private readonly uint maximumVersion_;

        /// <summary>
        /// The defaults leave the range open: with no arguments every version passes, (3) accepts 3
        /// and above, and (2, 4) accepts 2, 3 and 4.
        /// </summary>
        public VersionRangeAttribute(uint minimumVersion = 0, uint maximumVersion = uint.MaxValue)
        {
            maximumVersion_ = maximumVersion;
            minimumVersion_ = minimumVersion;
        }

        public bool IsVersionInRange(uint version)
        {
            return minimumVersion_ <= version && version <= maximumVersion_;
        }
    }
}
