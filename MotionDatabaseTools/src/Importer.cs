/*
 * Imports custom motor file text into the motion database. It parses and reads the file, passing
 * the verifier and error callback to the reader, converts the motors to database records and looks
 * them up in the database. Each motor is then written, or skipped when it is a duplicate the
 * caller declines, with import history attached. Progress is reported in whole percent through the
 * caller's callback. Disposal releases the verifier and write manager first, then the shared read
 * manager through the base class.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using MotionDatabaseTools.Internal.CMF;
using MotionDatabaseTools.Internal.CMF.Verification;
using MotionDatabaseTools.Internal.FormatConverter;
using MotionDatabaseTools.Internal.MDB;
using MotionDatabaseTools.Internal.MDB.Structures;
using MotionDatabaseTools.Internal.Utilities;

namespace MotionDatabaseTools.Internal
{
    /// <summary>
    /// Class that handles all import activities.
    /// </summary>
    internal class Importer : History, IImporter
    {
        private IMotorVerifier motorVerifier_;
        private MDBWriteManager mdbWriteManager_;

        private bool isDisposed_ = false;

        public Importer(MDBReadManager mdbReadManager, MDBWriteManager mdbWriteManager, IMotorVerifier motorVerifier)
            : base(mdbReadManager)
        {
            this.motorVerifier_ = motorVerifier;
            this.mdbWriteManager_ = mdbWriteManager;
        }
        /// <inheritdoc/>
        public void Import(string cmfText, Func<string, bool> duplicateFoundCallback, Action<ushort> reportProgressInPercentCallback, Func<string, bool> reportErrorCallback)
        {
            // The fixed steps report 0, 2, 4, 6, 8 and then 20 percent. The remaining 80 percent
            // is split evenly across the motors.
            double percentageComplete = 0;
            reportProgressInPercentCallback.Invoke((ushort)percentageComplete);

            XmlDocument document = XmlFileIO.ReadXml(cmfText);
            percentageComplete += 2;
            reportProgressInPercentCallback.Invoke((ushort)percentageComplete);

            MotionDatabaseTools.Internal.CMF.Structures.CustomMotorFile cmf = CMFManager.Read(document, motorVerifier_, reportErrorCallback);

            if (cmf == null)
            {
                // A null read result ends the import with no database writes and no final 100
                // percent report.
                return;
            }

            percentageComplete += 2;
            reportProgressInPercentCallback.Invoke((ushort)percentageComplete);

            List<MotorContainer> motorContainers = FormatConverter.FormatConverter.ConvertTo(cmf.Motors);
            percentageComplete += 2;
            reportProgressInPercentCallback.Invoke((ushort)percentageComplete);

            DatabaseInfo databaseInfo = MDBReadManager.GetDatabaseInfo();
            percentageComplete += 2;
            reportProgressInPercentCallback.Invoke((ushort)percentageComplete);

            // After this lookup the loop treats a nonzero Motor.ID as a motor already in the
            // database.
            MDBReadManager.FindMotorsInDatabase(motorContainers);
            percentageComplete += 12;
            reportProgressInPercentCallback.Invoke((ushort)percentageComplete);

            // For example, 4 motors add 20 each: 40, 60, 80, 100. With 0 motors the loop never
            // runs, and only the final 100 is reported.
            double addedPercentage = 80.0 / motorContainers.Count;

            for (int i = 0; i < motorContainers.Count; ++i)
            {
                MotorContainer motorContainer = motorContainers[i];
                bool shouldImport = true;

                if(motorContainer.Motor.ID != 0)
                {
                    // The callback gets the catalog number and returns whether to replace the
                    // motor. Returning false skips it, but progress still advances.
                    shouldImport = duplicateFoundCallback(motorContainer.Motor.CatalogNumber);
                }

                if (shouldImport)
                {
                    // Each written motor records the file's serial number, the local time and
                    // whether it was added or replaced.
                    motorContainer.ImportHistory = new MDB.Structures.ImportHistory
                    {
                        SerialNum = cmf.CmfFile.SerialNum,
                        ImportTime = DateTime.Now,
                        ImportHistory_1 = motorContainer.Motor.ID != 0 ? "Replaced Motor \"" + motorContainer.Motor.CatalogNumber + "\"" : "Added Motor \""
                        + motorContainer.Motor.CatalogNumber + "\"",
                    };
                    mdbWriteManager_.Write(motorContainer, databaseInfo);
                }

                percentageComplete += addedPercentage;
                // Flooring keeps a running double sum such as 39.999 at 39 rather than rounding
                // past the true progress. The explicit 100 afterwards closes any shortfall.
                reportProgressInPercentCallback.Invoke((ushort)Math.Floor(percentageComplete));
            }

            reportProgressInPercentCallback.Invoke(100);
        }

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed_)
            {
                if (disposing)
                {
                    motorVerifier_?.DisposeIfDisposable();
                    motorVerifier_ = null;

                    mdbWriteManager_?.DisposeIfDisposable();
                    mdbWriteManager_ = null;
                }
                isDisposed_ = true;
            }
            // Always runs, so the read manager is disposed even on a second call. History keeps
            // its own guard flag for that case.
            base.Dispose(disposing);
        }
    }
}
