using System;
using MotionDatabaseTools.Internal.Utilities.Attributes;

namespace MotionDatabaseTools.Internal.CMF.Attributes
{
    /// <summary>
    /// Missing or empty attributes for marked properties are skipped and keep their initializer
    /// values.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    internal sealed class CMFOptionalAttribute : Attribute
    {
    }
}
