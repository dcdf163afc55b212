using System;
using MotionDatabaseTools.Internal.Utilities.Attributes;

namespace MotionDatabaseTools.Internal.CMF.Attributes
{
    /// <summary>
    /// Attribute class representing where a property is considered optional.
    /// Missing or empty attributes for marked properties are skipped and keep their initializer
    /// values.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    internal sealed class CMFOptionalAttribute : Attribute
    {
        // Just a wrapper used to indicate intent to skip. Does not have values.
        public CMFOptionalAttribute() { }
    }
}
