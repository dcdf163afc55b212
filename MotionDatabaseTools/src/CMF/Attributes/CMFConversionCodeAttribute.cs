/*
 * Marks methods that CMFObjectBuilder.BuildObject invokes with no arguments after setting
 * properties.
 */
using System;

namespace MotionDatabaseTools.Internal.CMF.Attributes
{
    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    internal sealed class CMFConversionCodeAttribute : Attribute
    {
    }
}
