/*
 * Marks a property with one alternate name, read back through AlternateName; at most one is
 * allowed per property, and overrides inherit it.
 */
using System;

namespace MotionDatabaseTools.Internal.Utilities.Attributes
{
    [AttributeUsage(System.AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    internal sealed class ConverterPropertyNameTargetAttribute : Attribute
    {
        public ConverterPropertyNameTargetAttribute(string alternateName)
        {
            AlternateName = alternateName;
        }

        public string AlternateName { get; }
    }
}
