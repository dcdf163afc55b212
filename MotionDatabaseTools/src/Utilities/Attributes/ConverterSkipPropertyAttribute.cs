/*
 * Carries no data; only its presence on a property, allowed once, can be checked.
 */
using System;

namespace MotionDatabaseTools.Internal.Utilities.Attributes
{
    [AttributeUsage(System.AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    internal sealed class ConverterSkipPropertyAttribute : Attribute
    {
        public ConverterSkipPropertyAttribute()
        {
        }
    }
}
