/*
 * Exports the motion database as custom motor file text. Exportable motors are read through the
 * read manager inherited from History, converted into the file's structures and written out as
 * text.
 */
using System.Collections.Generic;

using MotionDatabaseTools.Internal.CMF;
using MotionDatabaseTools.Internal.MDB;
using MotionDatabaseTools.Internal.MDB.Structures;
using MotionDatabaseTools.Internal.Utilities;

namespace MotionDatabaseTools.Internal
{
    /// <summary>
    /// Class that handles all export activities.
    /// </summary>
    internal class Exporter : History, IExporter
    {
        public Exporter(MDBReadManager mdbManager) : base(mdbManager) 
        {}
        /// <inheritdoc/>
        public string Export()
        {
            List<MotorContainer> motorContainers = MDBReadManager.ReadAllExportable();

            if (motorContainers.IsNullOrEmpty())
            {
                // When there are no motors, or the read gives null, the result is an empty string
                // and not a file with an empty motor list.
                return string.Empty;
            }

            return CMFManager.Write(FormatConverter.FormatConverter.ConvertTo(motorContainers));
        }
    }
}
