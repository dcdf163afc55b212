using MotionDatabaseTools.Internal.Exceptions;
using MotionDatabaseTools.Internal.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ValueMapping = System.Collections.Generic.Dictionary<string, object>;

namespace MotionDatabaseTools.Internal.CMF.Attributes
{
    /// <summary>
    /// Enum representing an interface around specifying an function to run to convert a value from string to a specific type.
    /// </summary>
    internal enum CMFConverter
    {
        Any, // Indicates to try System.Convert.ChangeType. This should work for base types e.g. double, int, string etc.
        BlobData,
        CompatibleMotorIds,
        Double,
        Bool,
    }


    /// <summary>
    /// Attribute class indicating which converter we should use to convert semantic values from string to a specific type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    internal sealed class CMFConvertFunctionAttribute : Attribute
    {
        /// <summary>
        /// The converter that should be used for this use case.
        /// </summary>
        private readonly CMFConverter converter_;

        /// <summary>
        /// Static mapping from CMF converter enum values to various parsing and writing functions.
        /// </summary>
        private readonly static Dictionary<CMFConverter, (Func<string, Type, object>, Func<object, string>)> converterToFunction = new Dictionary<CMFConverter, (Func<string, Type, object>, Func<object, string>)>()
        {
            { CMFConverter.Any,               (ParseAny, WriteAny) },
            { CMFConverter.BlobData,          (ParseBlobData, WriteBlobData) },
            { CMFConverter.CompatibleMotorIds,(ParseCompatibleMotorIds, WriteCompatibleMotorIds) },
            { CMFConverter.Double,            (ParseAny, WriteDouble) },
            { CMFConverter.Bool,              (ParseAny, WriteBool) },
        };

        /// <summary>
        /// Creates this attribute with the converter to invoke the conversion with.
        /// </summary>
        public CMFConvertFunctionAttribute(CMFConverter converter)
        {
            converter_ = converter;
        }

        /// <summary>
        /// Returns a function which converts a string to a specific object type.
        /// </summary>
        public Func<string, Type, object> GetParser()
        {
            if (converterToFunction.TryGetValue(converter_, out var converter))
            {
                return converter.Item1;
            }

            // Reached only if an enum value has no entry in converterToFunction, e.g. a value cast
            // from an integer outside the declared members.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns a type dependent function which converts a string to a specific object type.
        /// </summary>
        public static Func<string, Type, object> GetCommonParser(Type type)
        {
            if (type == typeof(double))
            {
                // Double and Bool share ParseAny with Any; only their writers differ, so a plain
                // "true" or "0.5" parses the same way for all three.
                return converterToFunction[CMFConverter.Double].Item1;
            }

            if(type == typeof(bool))
            {
                return converterToFunction[CMFConverter.Bool].Item1;
            }

            // Any other type falls back to Convert.ChangeType, which throws for types that do not
            // implement IConvertible.
            return converterToFunction[CMFConverter.Any].Item1;
        }

        /// <summary>
        /// Returns a function which converts an object to a string.
        /// </summary>
        public Func<object, string> GetWriter()
        {
            if (converterToFunction.TryGetValue(converter_, out var converter))
            {
                return converter.Item2;
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns a type dependent function which converts an object to a string.
        /// </summary>
        public static Func<object, string> GetCommonWriter(Type type)
        {
            if(type == typeof(double))
            {
                return converterToFunction[CMFConverter.Double].Item2;
            }

            if(type == typeof(bool))
            {
                return converterToFunction[CMFConverter.Bool].Item2;
            }

            return converterToFunction[CMFConverter.Any].Item2;
        }

        /// <summary>
        /// Handles the case where our semantic conversion is handled by System.Convert.ChangeType.
        /// </summary>
        private static object ParseAny(string value, Type type)
        {
            // An empty field is rejected here rather than handed to ChangeType, so an empty string
            // is never returned as a valid string value.
            if (value.IsNullOrEmpty())
            {
                throw new CustomMotorFileImportToolException($"Failed to parse value=\"{value}\" as type=\"{type.Name}\". Value is empty.");
            }

            try
            {
                // Parsed in the invariant culture, so "1.5" reads the same on every machine.
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch(Exception)
            {
                // Any conversion failure, including overflow such as "300" for a byte, is reported
                // as this single import exception without the inner cause.
                throw new CustomMotorFileImportToolException($"Failed to parse value=\"{value}\" as type=\"{type.Name}\".");
            }
        }
        private static string WriteAny(object value)
        {
            return ((IConvertible)value).ToString(CultureInfo.InvariantCulture);
        }
        private static string WriteDouble(object value)
        {
            var doubleVal = (Double)value;
            // At most 13 fractional digits with at least one, so 2 writes "2.0" and 0.000031
            // writes "0.000031" rather than in exponent form.
            return doubleVal.ToString("0.0############", CultureInfo.InvariantCulture);//Truncate to avoid rounding errors consistent with "0.000031"
        }
        private static string WriteBool(object value)
        {
            // Boolean.ToString gives "True"/"False"; lowering it yields "true"/"false", which
            // ParseAny still reads back because bool parsing ignores case.
            return ((Boolean)value).ToString().ToLower(); //Write lower case for CMF spec compliance
        }

        /// <summary>
        /// Handles the case where our semantic conversion is specifically for blob data.
        /// </summary>
        private static object ParseBlobData(string value, Type type)
        {
            if (value.IsNullOrEmpty())
            {
                throw new CustomMotorFileImportToolException($"BlobData is malformed. Expected string to be not null and not empty.");
            }

            // Two hex characters make one byte, so an odd length would leave a dangling nibble.
            if (value.Length % 2 != 0)
            {
                throw new CustomMotorFileImportToolException($"BlobData is malformed. Expected an even number of values but length provided is odd.");
            }

            // Each string character represents a hex nibble. We want to convert it to a byte array containing the appropriate bytes.
            byte[] result = new byte[value.Length / 2];
            for (int i = 0; i < value.Length; i += 2)
            {
                string currentByte = value.Substring(i, 2);
                try
                {
                    // Both upper and lower case hex digits are accepted, e.g. "0A" and "0a" both
                    // give 10.
                    result[i / 2] = Convert.ToByte(currentByte, 16);
                }
                catch (Exception)
                {
                    // The position reported is the character index, so the failing byte index is
                    // half of it.
                    throw new CustomMotorFileImportToolException($"BlobData is malformed. Unable to parse byte at " +
                        $"position {i}. Byte={currentByte}.");
                }
            }
            return result;
        }
        private static string WriteBlobData(object value)
        {
            if(value is Byte[] dataBlock)
            {
                StringBuilder builder = new StringBuilder();
                for(int i = 0; i < dataBlock.Length; ++i)
                {
                    // Lower case two-digit hex per byte, e.g. bytes {10, 255} write "0aff", which
                    // ParseBlobData reads back unchanged.
                    builder.AppendFormat("{0:x2}", dataBlock[i]);
                }

                return builder.ToString();
            }
            else
            {
                throw new CustomMotorFileImportToolException("Expected value to be byte[] but was not. " +
                    $"Type=\"{value.GetType().ToString()}\"");
            }
        }

        /// <summary>
        /// Handles the case where our semantic conversion is specifically for Compatible Motor IDs.
        /// </summary>
        private static object ParseCompatibleMotorIds(string value, Type type)
        {
            if(value.IsNullOrEmpty())
            {
                throw new CustomMotorFileImportToolException($"Compatible Motor ID list is malformed. Expected string to be " +
                    $"not null and not empty.");
            }

            var result = new List<int>();
            // Items are split on commas only, with no trimming; an empty item such as the one in
            // "1,,2" or a trailing comma fails integer conversion and aborts the whole list.
            string[] substrings = value.Split(',');
            foreach (var substring in substrings)
            {
                try
                {
                    // Duplicate IDs are kept in order; nothing here removes them.
                    result.Add((int)Convert.ChangeType(substring, typeof(int)));
                }
                catch(Exception)
                {
                    throw new CustomMotorFileImportToolException($"Compatible Motor ID list is malformed. Expected integer " +
                        $"values only in list. SubString={substring}.");
                }
            }
            return result;
        }
        private static string WriteCompatibleMotorIds(object value)
        {
            if (value is List<int> list)
            {
                // Written as comma-joined integers, the same form ParseCompatibleMotorIds splits
                // apart.
                return list.ToDelimeterSeparatedString(",");
            }
            else
            {
                throw new CustomMotorFileImportToolException("Expected value to be List<int> but was not. " +
                    $"Type=\"{value.GetType().ToString()}\"");
            }
        }
    }
}
