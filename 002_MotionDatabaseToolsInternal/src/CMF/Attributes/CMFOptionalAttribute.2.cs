using System;
using System.Linq;

namespace MotionDatabaseTools.Internal.CMF.Attributes
{
    /// <summary>
    /// Attribute class representing where a property is considered optional. Properties defined as such
    /// simply default to null when constructing from CMF objects.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    internal sealed class CMFOptionalAttribute : Attribute
    {
        // Just a wrapper used to indicate intent to skip. Does not have values.
        public CMFOptionalAttribute() { }
    }
}
