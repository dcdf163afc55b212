/*
 * Adds two string helpers: a null-or-empty test that works on a null reference, and re-indenting
 * XML text behind a fixed declaration line.
 */
using System;
using MotionDatabaseTools.Internal.Exceptions;
using System.Xml.Linq;

namespace MotionDatabaseTools.Internal.Utilities
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string val)
        {
            return val == null || val.Length == 0;
        }

        public static string FormatAsXML(this string xml)
        {
            try
            {
                string xmlFileHeader = "<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>" + Environment.NewLine;

                XDocument nowFormatedXml = XDocument.Parse(xml);
                // XDocument.ToString drops any declaration the input had, so only the fixed header
                // appears; a parse failure is rethrown with the cause as its inner exception.
                return xmlFileHeader + nowFormatedXml.ToString(SaveOptions.None);
            }
            catch (Exception e)
            {
                throw new CustomMotorFileImportToolException("Unable to format provided string as XML. See inner exception.", e);
            }
        }
    }
}
