/*
 * Exception raised by the import tool for its own failures, such as a motion database found at
 * neither expected path or malformed hex signature data, with an optional inner exception as the
 * cause.
 */
using System;

namespace MotionDatabaseTools.Internal.Exceptions
{
    [Serializable]
    sealed class CustomMotorFileImportToolException : Exception
    {
        public CustomMotorFileImportToolException(string message) : base(message)
        {
            
        }
        public CustomMotorFileImportToolException(string message, Exception innerException) : base(message, innerException)
        {
            
        }
    }
}
