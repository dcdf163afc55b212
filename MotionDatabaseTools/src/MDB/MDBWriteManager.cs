/*
 * Stores one motor and everything attached to it inside a single ExecuteInTransaction call, so an
 * exception from any step abandons the whole write. The load, feedback device, motor and signature
 * follow one rule: a zero ID means insert and read back the new key, and a nonzero ID means
 * update. Keys gained this way are written into the container so that rows inserted later
 * reference them, which fixes the order of steps. Link rows come next, then section/mover
 * compatibility is rebuilt by delete-then-insert, and the database info and an import history row
 * close the write.
 */
using MotionDatabaseTools.Internal.MDB.Structures;
using MotionDatabaseTools.Internal.MDB.Utilities;
using MotionDatabaseTools.Internal.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MotionDatabaseTools.Internal.MDB
{
    internal sealed class MDBWriteManager : MDBManager
    {
        public MDBWriteManager(IDatabase database) : base(database)
        {
        }

        /// <summary>
        /// Mutates the container: LoadID, FeedbackDeviceID, Motor.ID, the link rows' MotorID and
        /// Signature.ID may be set here, and they stay set even if the transaction later fails.
        /// </summary>
        public void Write(MotorContainer motor, DatabaseInfo databaseInfo)
        {
            Database.ExecuteInTransaction(() =>
            {
                byte major = databaseInfo.MajorRev;

                if (motor.Load.ID != 0)
                {
                    MDBObjectSetter.Update(motor.Load, major, Database);
                }
                else
                {
                    MDBObjectSetter.Add(motor.Load, major, Database);
                    // The key is read straight after the load insert and stored on the motor
                    // before the motor row itself is written.
                    motor.Motor.LoadID = (int)MDBObjectGetter.GetLastInsertedPrimaryKey(Database);
                }

                if (motor.FeedbackDevice.ID != 0)
                {
                    MDBObjectSetter.Update(motor.FeedbackDevice, major, Database);
                }
                else
                {
                    MDBObjectSetter.Add(motor.FeedbackDevice, major, Database);
                    motor.Motor.FeedbackDeviceID = (int)MDBObjectGetter.GetLastInsertedPrimaryKey(Database);
                }

                if (motor.Motor.ID != 0)
                {
                    MDBObjectSetter.Update(motor.Motor, major, Database);
                    MDBObjectSetter.Update(motor.MotorTypeData, major, Database);
                }
                else
                {
                    MDBObjectSetter.Add(motor.Motor, major, Database);
                    motor.Motor.ID = (int)MDBObjectGetter.GetLastInsertedPrimaryKey(Database);

                    // The type data row takes the motor's new ID as its key, and the helper's
                    // returned value replaces the old object.
                    motor.MotorTypeData = PrimaryKeyHelper.SetPrimaryKeyValue(motor.MotorTypeData, motor.Motor.ID);

                    MDBObjectSetter.Add(motor.MotorTypeData, major, Database);

                    // Link rows get the new ID here, before they are inserted further down; on the
                    // update path they keep whatever MotorID they already carry.
                    foreach (MotorToDriveType compatability in motor.MotorToDriveTypes)
                    {
                        compatability.MotorID = motor.Motor.ID;
                    }

                    foreach (MotorToMotorFamily compatability in motor.MotorToMotorFamilies)
                    {
                        compatability.MotorID = motor.Motor.ID;
                    }
                }

                // Works on a copy so that the container's own collection stays unfiltered. The
                // loop runs backwards so RemoveAt never shifts an index still to be visited: with
                // three items, removing index 2 leaves indices 1 and 0 in place.
                List<MotorFamilyToDriveType> motorFamilyToDriveTypes = motor.MotorFamilyToDriveTypes.ToList();
                for (int i = motorFamilyToDriveTypes.Count - 1; i >= 0; i--)
                {
                    // Drops a family-to-drive row whose family already links its DriveTypeID in
                    // the table.
                    if (MDBObjectGetter.GetWhereFieldIsValue(typeof(MotorFamilyToDriveType),
                                                        nameof(MotorFamilyToDriveType.DriveTypeID),
                                                        motorFamilyToDriveTypes[i].DriveTypeID,
                                                        major,
                                                        Database).CastContents<MotorFamilyToDriveType>().Exists(x => x.MotorFamilyID == motorFamilyToDriveTypes[i].MotorFamilyID))
                    {
                        motorFamilyToDriveTypes.RemoveAt(i);
                    }
                }

                MDBObjectSetter.AddAndDoNotCheckResult(motor.MotorFamilies, major, Database);
                MDBObjectSetter.AddAndDoNotCheckResult(motor.MotorToDriveTypes, major, Database);
                MDBObjectSetter.AddAndDoNotCheckResult(motor.MotorToMotorFamilies, major, Database);
                MDBObjectSetter.AddAndDoNotCheckResult(motorFamilyToDriveTypes, major, Database);

                // With no section/mover entries, the existing compatibility rows are left as they
                // are.
                if (!motor.SectionMotorToMoverMotors.IsNullOrEmpty())
                {
                    // Old rows for this motor are deleted before the rebuilt set is added, so the
                    // table ends with exactly the new pairs; a non-track motor type throws here
                    // and aborts the write.
                    DeleteSectionOrMoverMotorEntriesFromSectionToMoverMotorTable(motor.Motor);
                    MDBObjectSetter.AddAndDoNotCheckResult(GetSectionToMoverMotors(motor, major, Database), major, Database);
                }

                // The signature row is written only when the CMFSigning flag is on, with off as
                // the default.
                if (FeatureFlags.GetFeatureFlagState("CMFSigning", false))
                {
                    if (motor.Signature.ID != 0)
                    {
                        MDBObjectSetter.Update(motor.Signature, major, Database);
                    }
                    else
                    {
                        MDBObjectSetter.Add(motor.Signature, major, Database);
                        motor.Signature.ID = (int)MDBObjectGetter.GetLastInsertedPrimaryKey(Database);
                    }
                }

                // Set on the in-memory object before the update, so it stays true even if the
                // update fails.
                databaseInfo.HasBeenModified = true;
                MDBObjectSetter.Update(databaseInfo, major, Database);
                
                MDBObjectSetter.Add(motor.ImportHistory, major, Database);
            });
        }

        /// <summary>
        /// For each entry, takes the other side's ID (SectionMotorID when this motor is a mover,
        /// MoverMotorID otherwise) and looks up Motor rows whose MotorID equals it. Each match is
        /// paired with this motor: mover 12 with an entry naming section 7 yields {MoverMotorID 12,
        /// SectionMotorID = found motor's ID}. An entry with no matching motor yields nothing.
        /// </summary>
        private List<SectionMotorToMoverMotor> GetSectionToMoverMotors(MotorContainer motor ,uint databaseVersion, IDatabase db)
        {
            List<SectionMotorToMoverMotor> outSectionMotorToMoverMotors = new List<SectionMotorToMoverMotor>();

            bool isMover = motor.Motor.MotorTypeID == (uint)MotorTypeEnum.LINEAR_TRACK_MOVER;

            // Both Section and Mover compatibility uses the SectionMotorToMoverMotor Table, 
            foreach (SectionMotorToMoverMotor sectionMoverMotorEntry in motor.SectionMotorToMoverMotors)
            {
                MDBObjectGetter.GetWhereFieldIsValue(
                        typeof(Motor), "MotorID", isMover ? sectionMoverMotorEntry.SectionMotorID : sectionMoverMotorEntry.MoverMotorID, databaseVersion, db)
                    .ForEach((compatibleMotor) =>
                    {
                        SectionMotorToMoverMotor? sectionMoverMotorRecord;

                        // Any non-mover is treated as a section; by the time this runs, the delete
                        // step has already thrown for non-track types.
                        if (!isMover)
                        {
                            sectionMoverMotorRecord = new SectionMotorToMoverMotor()
                            {
                                MoverMotorID = ((Motor)compatibleMotor).ID,
                                SectionMotorID = motor.Motor.ID,
                            };
                        }
                        else
                        {
                            sectionMoverMotorRecord = new SectionMotorToMoverMotor()
                            {
                                MoverMotorID = motor.Motor.ID,
                                SectionMotorID = ((Motor)compatibleMotor).ID,
                            };
                        }

                        outSectionMotorToMoverMotors.Add(sectionMoverMotorRecord);
                    });
            }

            return outSectionMotorToMoverMotors;
        }
        
        /// <summary>
        /// Deletes every row where this motor sits on its own side: the MoverMotorID column for a
        /// mover, and SectionMotorID for any other track-based type.
        /// </summary>
        private void DeleteSectionOrMoverMotorEntriesFromSectionToMoverMotorTable(Motor motor)
        {
            if (MotorType.IsTrackBased((MotorTypeEnum)motor.MotorTypeID))
            {
                string searchField;
                searchField = motor.MotorTypeID == (int)MotorTypeEnum.LINEAR_TRACK_MOVER ?
                                nameof(SectionMotorToMoverMotor.MoverMotorID) :
                                nameof(SectionMotorToMoverMotor.SectionMotorID);

                Database.QueryAndReturnNumberOfAffectedRows(
                    QueryBuilder.GetDeleteWhereQuery(typeof(SectionMotorToMoverMotor), searchField, motor.ID),
                    new System.Collections.Generic.List<System.Data.OleDb.OleDbParameter>());
            }
            else
            {
                // Thrown inside Write's transaction callback, so the whole write is abandoned.
                throw new ApplicationException("MotorType is not a Linear Track Mover or a Linear Track Section. Motor should not have motor compatibility.");
            }
        }
    }
}
