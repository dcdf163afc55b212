using MotionDatabaseTools.Internal.Exceptions;
using System;

namespace MotionDatabaseTools.Internal.CMF.Attributes
{
    /// <summary>
    /// Attribute indicating specialized validation for the maximum length of a string.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    internal sealed class CMFValidateMaxStringLengthAttribute : Attribute
    {
        /// <summary>
        /// The maximum value to compare to.
        /// </summary>
        private readonly ushort maxStringLength_;

        /// <summary>
        /// Creates this class specifying the maximum length to use.
        /// </summary>
        public CMFValidateMaxStringLengthAttribute(ushort maxStringLength)
        {
            maxStringLength_ = maxStringLength;
        }

        /// <summary>
        /// Checks that the provided value is of the expected type and is not greater than the maximum length.
        /// </summary>
        /// <param name="valueToSet">The value which will be checked. Expected to be a string.</param>
        public bool IsLengthValid(object valueToSet)
        {
            if (valueToSet is string valueString)
            {
                // The limit is inclusive: a string exactly maxStringLength_ characters long is
                // valid, and an empty string always is.
                return valueString.Length <= maxStringLength_;
            }
            else if(valueToSet == null)
            {
                // Null is treated as an error rather than as a length of zero, so optional
                // properties must be handled before this check.
                throw new CustomMotorFileImportToolException("Provided valueToSet is null but should not be.");
            }
            else
            {
                throw new CustomMotorFileImportToolException($"Provided valueToSet is not of the expected type. Expected type {typeof(string).Name}. " +
                    $"Actual type {valueToSet.GetType().Name}.");
            }
        }
    }
}
