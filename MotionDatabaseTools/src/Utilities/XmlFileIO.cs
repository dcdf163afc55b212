/*
 * Parses XML text into an XmlDocument after switching the calling thread's culture to a copy whose
 * decimal separator is a period.
 */
using MotionDatabaseTools.Internal.Exceptions;
using System;
using System.Globalization;
using System.Threading;
using System.Xml;

namespace MotionDatabaseTools.Internal.Utilities
{
    internal static class XmlFileIO
    {
        public static XmlDocument ReadXml(string text)
        {
            CultureInfo customCulture = (CultureInfo)Thread.CurrentThread.CurrentCulture.Clone(); // Culture dictates what character system's use to represent numbers, i.e. Pt. vs Comma
            customCulture.NumberFormat.NumberDecimalSeparator = ".";
            // The change outlives this call: later number formatting and parsing on this thread
            // also use a period, whether or not the parse succeeds.
            Thread.CurrentThread.CurrentCulture = customCulture;
            
            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(text);
                return doc;
            }
            catch (Exception)
            {
                // Only this message reaches the caller; the parser's own error is dropped.
                throw new CustomMotorFileImportToolException("Failed to read Custom Motor File.");
            }
        }
    }

}
