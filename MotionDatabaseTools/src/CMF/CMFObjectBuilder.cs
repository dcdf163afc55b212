/*
 * Maps XML elements to objects by reflection, pairing each public property with the attribute of
 * the same name. BuildObject creates the object, then parses and validates each attribute that the
 * file version permits. After that it runs any CMFConversionCode methods, so they can derive
 * values from the properties already set. BuildText goes the other way and writes every property
 * through its writer.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using MotionDatabaseTools.Internal.CMF.Attributes;
using MotionDatabaseTools.Internal.Exceptions;
using MotionDatabaseTools.Internal.Utilities;
using MotionDatabaseTools.Internal.Utilities.Attributes;

namespace MotionDatabaseTools.Internal.CMF
{
    internal static class CMFObjectBuilder
    {
        /// <summary>
        /// Throws when the element name differs from the class name. Properties excluded by version
        /// are not touched and keep their initializer values.
        /// </summary>
        public static object BuildObject(Type type, XmlNode node, UInt32 cmfVersion)
        {
            if (node.Name != type.Name)
            {
                throw new CustomMotorFileImportToolException($"Node is not for required section \"{type.Name}\".");
            }

            var obj = Activator.CreateInstance(type);
            var attributes = node.Attributes;

            foreach (var property in type.GetProperties())
            {
                var attribute = attributes[property.Name];
                if (!IsComponentSkippedByVersion(property, cmfVersion))
                {
                    // Because && binds tighter than ||, this runs when the attribute has a value
                    // or the property is not CMFOptional. An optional property with a missing or
                    // empty attribute keeps its initializer. A required property with a missing
                    // attribute throws, while an empty value still reaches the parser.
                    if (attribute != null && !attribute.Value.IsNullOrEmpty() || !IsComponentOptional(property))
                    {
                        if (attribute == null)
                        {
                            throw new CustomMotorFileImportToolException($"{property.Name} is a required attribute for {type.Name} section");
                        }

                        var parser = GetParser(property);

                        // The length check runs on the parsed value before assignment, so a
                        // rejected value is never set.
                        var parsedValue = parser(attribute.Value, property.PropertyType);
                        ValidatePropertyValue(property, parsedValue);

                        property.SetValue(obj, parsedValue);
                    }
                }
            }

            // Runs after the property loop so that conversion methods see every parsed value.
            // These methods also obey VersionRange.
            foreach (var method in type.GetMethods())
            {
                if (IsComponentConversionCode(method) && !IsComponentSkippedByVersion(method, cmfVersion))
                {
                    method.Invoke(obj, Array.Empty<Object>());
                }
            }

            return obj;
        }

        /// <summary>
        /// Writes every public property as Name="value", ignoring CMFOptional and VersionRange.
        /// With isNodeParent true the tag is left open, e.g. &lt;CmfFile Version="5" ...&gt;, and
        /// the caller must close it. Otherwise the tag ends with /&gt;.
        /// </summary>
        public static string BuildText(object obj, bool isNodeParent)
        {
            if (obj == null)
            {
                throw new ApplicationException("obj not expected to be null but is.");
            }    

            var listOfParts = new List<string>();
            foreach (var property in obj.GetType().GetProperties())
            {
                var writer = GetWriter(property);

                var valueAsString = writer(property.GetValue(obj));

                listOfParts.Add(property.Name + "=\"" + valueAsString + "\"");
            }

            if (isNodeParent)
            {
                return "<" + obj.GetType().Name + " " + listOfParts.ToDelimeterSeparatedString(" ") + ">";
            }
            else
            {
                return "<" + obj.GetType().Name + " " + listOfParts.ToDelimeterSeparatedString(" ") + "/>";
            }
        }

        #region utilities

        /// <summary>
        /// Only CMFValidateMaxStringLength is checked, and it lets non-strings pass. For example, a
        /// 65-character CatalogNumber fails its limit of 64 and throws.
        /// </summary>
        private static void ValidatePropertyValue(ICustomAttributeProvider attributeProvider, object valueToSet)
        {
            var maxLengthValidationAttribute = attributeProvider.GetAttributeOrNull<CMFValidateMaxStringLengthAttribute>();
            if (maxLengthValidationAttribute != null && !maxLengthValidationAttribute.IsLengthValid(valueToSet))
            {
                throw new CustomMotorFileImportToolException($"{nameof(valueToSet)} length is greater then the " +
                    $"maximum allowed for the property. {nameof(valueToSet)} {valueToSet}.");
            }
        }

        /// <summary>
        /// Members without VersionRange are never skipped. SILRating carries VersionRange(4,
        /// UInt32.MaxValue), so in a version 3 file it is skipped and stays 0.
        /// </summary>
        private static Boolean IsComponentSkippedByVersion(ICustomAttributeProvider attributeProvider, UInt32 cmfVersion)
        {
            var versionAttribute = attributeProvider.GetAttributeOrNull<VersionRangeAttribute>();
            if (versionAttribute != null)
            {
                return !versionAttribute.IsVersionInRange(cmfVersion);
            }

            return false;
        }

        private static Boolean IsComponentConversionCode(ICustomAttributeProvider attributeProvider)
        {
            return attributeProvider.GetAttributeOrNull<CMFConversionCodeAttribute>() != null;
        }

        private static Boolean IsComponentOptional(ICustomAttributeProvider attributeProvider)
        {
            return attributeProvider.GetAttributeOrNull<CMFOptionalAttribute>() != null;
        }

        /// <summary>
        /// A CMFConvertFunction on the property wins, and otherwise the parser is chosen by the
        /// property type. GetWriter follows the same rule.
        /// </summary>
        private static Func<string, Type, object> GetParser(PropertyInfo attributeProvider)
        {
            var functionAttribute = attributeProvider.GetAttributeOrNull<CMFConvertFunctionAttribute>();

            return functionAttribute != null ? 
                functionAttribute.GetParser() : 
                CMFConvertFunctionAttribute.GetCommonParser(attributeProvider.PropertyType);
        }

        private static Func<object, string> GetWriter(PropertyInfo attributeProvider)
        {
            var functionAttribute = attributeProvider.GetAttributeOrNull<CMFConvertFunctionAttribute>();

            return functionAttribute != null ?
                functionAttribute.GetWriter() :
                CMFConvertFunctionAttribute.GetCommonWriter(attributeProvider.PropertyType);
        }
        #endregion

    }
}
