using System;

namespace MotionDatabaseTools.Internal.CMF.Attributes
{
    /// <summary>
    /// Attribute indicating specialized validation for the maximum length of a string.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    internal sealed class CMFValidateMaxStringLengthAttribute : Attribute
    {
        // This the size that we use in our Original database Toal, and we had to limit it so 
        // comparison of our BTTT DB vs CTTT DB were very easy to compare without need complaex comparison of strings.
        private readonly UInt16 defaultMaxLenghtValue_ = 0x5F;
        private UInt16 maxSizeOfFieldLength_;

        /// <summary>
        /// With no argument, maxSizeOfFieldLength_ stays 0 and the default limit of 0x5F (95)
        /// characters applies.
        /// </summary>
        public CMFValidateMaxStringLengthAttribute() { }

        /// <summary>
        /// Creates this class specifying the maximum length to use.
        /// </summary>
        public CMFValidateMaxStringLengthAttribute(UInt16 maxSizeOfFieldLength)
        {
            maxSizeOfFieldLength_ = maxSizeOfFieldLength;
        }

        /// <summary>
        /// Checks that the provided value is not greater than the maximum length.
        /// </summary>
        /// <param name="objValue">The value which will be checked. Only a string is checked.</param>
        public Boolean IsLengthValid(Object objValue)
        {
            var valueStr = objValue as String;
            if (valueStr != null)
            {
                // A limit of 0 means the default, so an explicit limit of zero cannot be
                // expressed. For example, a 64-character limit accepts 64 characters and rejects
                // 65.
                return valueStr.Length <= (maxSizeOfFieldLength_ != 0 ? maxSizeOfFieldLength_ : defaultMaxLenghtValue_);
            }

            return true;
        }
    }
}
