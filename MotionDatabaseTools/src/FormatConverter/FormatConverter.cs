/*
 * Translates motor records between the MDB layout (a MotorContainer with separate mapping tables)
 * and the Cmf layout (a Motor whose BasicData holds comma-joined lists). It also builds the
 * SignatureUtils V0 and V1 motor data from a Cmf motor. Matching sub-objects are copied by
 * property name through CopyThisIntoNew and checked with Cast, and both throw
 * CustomMotorFileImportToolException on a mismatch. The public list methods call the private
 * per-motor ConvertMotor overloads. One overload flattens MDB mapping rows into parallel
 * comma-separated strings, and the other splits them back by index, so position i in each string
 * describes the same row.
 */
using MotionDatabaseTools.Internal.CMF.Structures;
using MotionDatabaseTools.Internal.MDB.Structures;
using MotionDatabaseTools.Internal.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using Motor = MotionDatabaseTools.Internal.CMF.Structures.Motor;
using FeedbackDevice = MotionDatabaseTools.Internal.CMF.Structures.FeedbackDevice;
using Load = MotionDatabaseTools.Internal.CMF.Structures.Load;

namespace MotionDatabaseTools.Internal.FormatConverter
{
    /// <summary>
    /// Converter to move between MDB, Cmf, and SignatureUtils Motor data formats
    /// </summary>
    static class FormatConverter
    {
        /// <summary>
        /// Converts MDB format to Cmf format
        /// </summary>
        /// <param name="motors"></param>
        /// <returns></returns>
        public static CustomMotorFile ConvertTo(List<MotorContainer> motors)
        {
            // Each MDB container becomes one Cmf Motor in the same order; an empty input gives a
            // file with no motors.
            var convertedMotors = new List<Motor>();
            foreach (var motor in motors)
            {
                convertedMotors.Add(ConvertMotor(motor));
            }

            return new CustomMotorFile() { CmfFile = new CmfFile(), Motors = convertedMotors };
        }

        /// <summary>
        /// Convert Cmf format to MDB Format
        /// </summary>
        /// <param name="motors"></param>
        /// <returns></returns>
        public static List<MotorContainer> ConvertTo(List<Motor> motors)
        {
            var convertedMotors = new List<MotorContainer>();
            foreach (var motor in motors)
            {
                convertedMotors.Add(ConvertMotor(motor));
            }

            return convertedMotors;
        }

        /// <summary>
        /// Converts Cmf format to version 0 of Signature data format
        /// </summary>
        /// <param name="cmfMotor"></param>
        /// <returns></returns>
        public static SignatureUtils.Data.MotorDataV0.MotorData ConvertDataV0(Motor cmfMotor) =>
            new SignatureUtils.Data.MotorDataV0.MotorData()
            {
                Motor = new SignatureUtils.Data.MotorDataV0.Motor()
                {
                    CatalogNumber = cmfMotor.BasicData.CatalogNumber,
                    MotorTypeID = cmfMotor.BasicData.MotorType,
                    MotorUnits = cmfMotor.BasicData.MotorUnits
                }
            };

        /// <summary>
        /// Converts Cmf format to version 1 of Signature data format
        /// </summary>
        /// <param name="cmfMotor"></param>
        /// <returns></returns>
        public static SignatureUtils.Data.MotorDataV1.MotorData ConvertDataV1(Motor cmfMotor)
        {
            // This map is built on every call; a MotorType value outside these seven keys makes
            // the lookup in the MotorTypeData assignment throw KeyNotFoundException rather than
            // the converter's own exception.
            var cmfMotorTypesToV1Types = new Dictionary<MotorTypeEnum, Type>()
            {
                { MotorTypeEnum.INDUCTION_LINEAR, typeof(SignatureUtils.Data.MotorDataV1.InductionLinearMotor) },
                { MotorTypeEnum.INDUCTION_ROTARY, typeof(SignatureUtils.Data.MotorDataV1.InductionRotaryMotor) },
                { MotorTypeEnum.IPM_ROTARY, typeof(SignatureUtils.Data.MotorDataV1.IPMRotaryMotor) },
                { MotorTypeEnum.LINEAR_TRACK_MOVER, typeof(SignatureUtils.Data.MotorDataV1.PMLinearMoverMotor) },
                { MotorTypeEnum.LINEAR_TRACK_SECTION, typeof(SignatureUtils.Data.MotorDataV1.PMLinearSectionMotor) },
                { MotorTypeEnum.PM_LINEAR, typeof(SignatureUtils.Data.MotorDataV1.PMLinearMotor) },
                { MotorTypeEnum.PM_ROTARY, typeof(SignatureUtils.Data.MotorDataV1.PMRotaryMotor) },
            };

            var cmfToV1Motor = new SignatureUtils.Data.MotorDataV1.MotorData();

            // Each CopyThisIntoNew needs every non-skipped source property (or its renamed target)
            // to exist on the V1 type, otherwise it throws; Cast then only confirms the runtime
            // type.
            cmfToV1Motor.Motor = cmfMotor.BasicData.CopyThisIntoNew(typeof(SignatureUtils.Data.MotorDataV1.Motor)).Cast<SignatureUtils.Data.MotorDataV1.Motor>();
            cmfToV1Motor.Load = cmfMotor.Load.CopyThisIntoNew(typeof(SignatureUtils.Data.MotorDataV1.Load)).Cast<SignatureUtils.Data.MotorDataV1.Load>();
            cmfToV1Motor.FeedbackDevice = cmfMotor.FeedbackDevice.CopyThisIntoNew(typeof(SignatureUtils.Data.MotorDataV1.FeedbackDevice)).Cast<SignatureUtils.Data.MotorDataV1.FeedbackDevice>();
            // The stored int MotorType picks the concrete V1 subtype, e.g. PM_ROTARY gives
            // PMRotaryMotor, so TypeSpecificData must carry properties matching that subtype.
            cmfToV1Motor.MotorTypeData = cmfMotor.TypeSpecificData.CopyThisIntoNew(cmfMotorTypesToV1Types[(MotorTypeEnum)cmfMotor.BasicData.MotorType]).Cast<SignatureUtils.Data.MotorDataV1.MotorTypeData>();

            // Splits the comma-joined family names; an empty string yields one empty entry, and a
            // null string throws.
            foreach (var family in cmfMotor.BasicData.MotorFamilies.Split(','))
            {
                cmfToV1Motor.MotorFamilies.Add(family);
            }

            return cmfToV1Motor;
        }

        /// <summary>
        /// Converts individual motors from MDB format to Cmf format
        /// </summary>
        /// <param name="mdbMotor"></param>
        /// <returns></returns>
        private static Motor ConvertMotor(MotorContainer mdbMotor)
        {
            // BasicData takes the MDB Motor row's properties by name; the drive and family fields
            // are filled afterwards because they come from separate mapping lists.
            var convertedMotor = new Motor()
            {
                BasicData = mdbMotor.Motor.CopyThisIntoNew(typeof(BasicData)).Cast<BasicData>()
            };
            // The three drive strings are joined from the same list in the same order, so position
            // i in each describes one mapping: rows (type 3, major 1, minor 2) and (type 7, major
            // 2, minor 0) give DriveTypeIds "3,7", DriveFwMajorRevs "1,2" and DriveFwMinorRevs
            // "2,0". No mappings give empty strings.
            convertedMotor.BasicData.DriveFwMajorRevs = mdbMotor.MotorToDriveTypes.Select(x => x.FirmwareMajorRev).ToList().ToDelimeterSeparatedString(",");
            convertedMotor.BasicData.DriveFwMinorRevs = mdbMotor.MotorToDriveTypes.Select(x => x.FirmwareMinorRev).ToList().ToDelimeterSeparatedString(",");
            convertedMotor.BasicData.DriveTypeIds = mdbMotor.MotorToDriveTypes.Select(x => x.DriveTypeID).ToList().ToDelimeterSeparatedString(",");
            // Names and IDs are joined in matching order so the Cmf-to-MDB conversion can pair
            // them by index.
            convertedMotor.BasicData.MotorFamilies = mdbMotor.MotorFamilies.Select(x => x.Name).ToList().ToDelimeterSeparatedString(",");
            convertedMotor.BasicData.MotorFamilyId = mdbMotor.MotorFamilies.Select(x => x.ID).ToList().ToDelimeterSeparatedString(",");
            convertedMotor.FeedbackDevice = mdbMotor.FeedbackDevice.CopyThisIntoNew(typeof(FeedbackDevice)).Cast<FeedbackDevice>();
            convertedMotor.Load = mdbMotor.Load.CopyThisIntoNew(typeof(Load)).Cast<Load>();

            // This enum value is used both to pick the Cmf type-data class and to decide which
            // side of the section–mover links to keep.
            MotorTypeEnum motorTypeEnum = (MotorTypeEnum)mdbMotor.Motor.MotorTypeID;
            // GetCMFType is evaluated first and throws CustomMotorFileImportToolException for an
            // unmapped type before any copying happens.
            var cmfMotorTypeData = mdbMotor.MotorTypeData.CopyThisIntoNew(MotorType.GetCMFType(motorTypeEnum));
            if (motorTypeEnum == MotorTypeEnum.LINEAR_TRACK_SECTION)
            {
                // A section keeps the mover IDs from its link rows; this Cast matches because the
                // object was created from PMLinearSectionData, the class GetCMFType maps to
                // sections.
                cmfMotorTypeData.Cast<PMLinearSectionData>().CompatibleMoverMtrIds = mdbMotor.SectionMotorToMoverMotors.Select(x => x.MoverMotorID).ToList();
            } 
            else if (motorTypeEnum == MotorTypeEnum.LINEAR_TRACK_MOVER)
            {
                // A mover keeps the section IDs instead; other motor types get no link list.
                cmfMotorTypeData.Cast<PMLinearMoverData>().CompatibleSectionMtrIds = mdbMotor.SectionMotorToMoverMotors.Select(x => x.SectionMotorID).ToList();
            }
            convertedMotor.TypeSpecificData = cmfMotorTypeData;

            convertedMotor.Signature = ConvertSignature(mdbMotor.Signature);

            return convertedMotor;
        }

        /// <summary>
        /// Converts individual motors from Cmf format to MDB format
        /// </summary>
        /// <param name="cmfMotor"></param>
        /// <returns></returns>
        private static MotorContainer ConvertMotor(Motor cmfMotor)
        {
            // The initializer runs top to bottom, so a failing copy or link conversion throws
            // before any family or drive rows are built.
            var convertedMotor = new MotorContainer()
            {
                FeedbackDevice = cmfMotor.FeedbackDevice.CopyThisIntoNew(typeof(MDB.Structures.FeedbackDevice)).Cast<MDB.Structures.FeedbackDevice>(),
                Load = cmfMotor.Load.CopyThisIntoNew(typeof(MDB.Structures.Load)).Cast<MDB.Structures.Load>(),
                Motor = cmfMotor.BasicData.CopyThisIntoNew(typeof(MDB.Structures.Motor)).Cast<MDB.Structures.Motor>(),
                MotorTypeData = cmfMotor.TypeSpecificData.CopyThisIntoNew(MotorType.GetMDBType((MotorTypeEnum)cmfMotor.BasicData.MotorType)),
                SectionMotorToMoverMotors = ConvertCMFSectionMotorToMoverMotors(cmfMotor),
                Signature = ConvertSignature(cmfMotor.Signature, cmfMotor.BasicData.CatalogNumber)
            };

            //Add MotorToDriveType mapping (this will only ever be one-off)
            // An empty list, as written for a motor with no drive mappings, gives none.
            var driveTypeIds = cmfMotor.BasicData.DriveTypeIds.IsNullOrEmpty() ? new List<string>() : cmfMotor.BasicData.DriveTypeIds.Split(',').ToList();
            // These are read at the same index as driveTypeIds, so three drive type IDs need three
            // entries in each; with no drive type IDs the loops never read them, though Split
            // still runs on these strings.
            var driveFwMajors = cmfMotor.BasicData.DriveFwMajorRevs.Split(',').ToList();
            var driveFwMinors = cmfMotor.BasicData.DriveFwMinorRevs.Split(',').ToList();

            // An empty family list, as written for a motor with no families, gives no families.
            var motorFamilies = cmfMotor.BasicData.MotorFamilies.IsNullOrEmpty() ? new List<string>() : cmfMotor.BasicData.MotorFamilies.Split(',').ToList();
            // IDs pair with names by index, except that a Standard name gets an inserted "1"
            // below.
            var motorFamilyIds = cmfMotor.BasicData.MotorFamilyId.Split(',').ToList();

            // Example: families "Standard,Custom" with IDs "5": at index 0, "1" is inserted,
            // giving IDs "1","5". MotorToMotorFamilies then gets 1 and 5, and only Custom gets a
            // MotorFamily row, with ID 5.
            for (int i = 0; i < motorFamilies.Count; i++)
            {
                //Next, account for Standard motor family
                if(motorFamilies[i] != "Standard") 
                {
                    convertedMotor.MotorFamilies.Add(new MDB.Structures.MotorFamily()
                    {
                        ID = Convert.ToInt32(motorFamilyIds[i]),
                        Name = motorFamilies[i],
                    });

                    // Every drive mapping is repeated for each non-Standard family, so two such
                    // families and three drives give six MotorFamilyToDriveType rows.
                    for (int j = 0; j < driveTypeIds.Count; j++)
                    {
                        convertedMotor.MotorFamilyToDriveTypes.Add(new MDB.Structures.MotorFamilyToDriveType()
                        {
                            DriveTypeID = Convert.ToInt32(driveTypeIds[j]),
                            FirmwareMajorRev = Convert.ToInt32(driveFwMajors[j]),
                            FirmwareMinorRev = Convert.ToInt32(driveFwMinors[j]),
                            MotorFamilyID = Convert.ToInt32(motorFamilyIds[i]),
                        });
                    }
                }
                else 
                {
                    //Use ID 1 for standard motors
                    motorFamilyIds.Insert(i, "1");
                }
                //MTMF table should always be updated
                convertedMotor.MotorToMotorFamilies.Add(new MDB.Structures.MotorToMotorFamily() { MotorFamilyID = Convert.ToInt32(motorFamilyIds[i]) });

            }
            //Add Motor to Drive Type mapping
            for (int j = 0; j < driveTypeIds.Count; j++)
            {
                // Motor-level drive rows are added once per drive mapping, independent of the
                // families.
                convertedMotor.MotorToDriveTypes.Add(new MDB.Structures.MotorToDriveType()
                {
                    DriveTypeID = Convert.ToInt32(driveTypeIds[j]),
                    FirmwareMajorRev = Convert.ToInt32(driveFwMajors[j]),
                    FirmwareMinorRev = Convert.ToInt32(driveFwMinors[j])
                });
            }

            return convertedMotor;
        }

        /// <summary>
        /// Converts the Signature of a Cmf format motor into an MDB format Signature
        /// </summary>
        /// <param name="cmfSignature"></param>
        /// <param name="catalogNumber"></param>
        /// <returns></returns>
        private static MDB.Structures.Signature ConvertSignature(Internal.CMF.Structures.Signature cmfSignature, string catalogNumber)
        {
            if (cmfSignature != null)
            {
                // ID is set to 0 and Hash is stored as DigestValue; the MDB-to-Cmf overload maps
                // DigestValue back to Hash and keeps neither ID nor CatalogNumber.
                return new MDB.Structures.Signature()
                {
                    ID = 0,
                    CatalogNumber = catalogNumber,
                    SignatureValue = cmfSignature.SignatureValue,
                    DigestValue = cmfSignature.Hash,
                    Version = cmfSignature.Version,
                };
            }
            return null;
        }

        /// <summary>
        /// Converts the Signature of an MDB format motor into a Cmf format Signature
        /// </summary>
        /// <param name="mdbSignature"></param>
        /// <returns></returns>
        private static Internal.CMF.Structures.Signature ConvertSignature(MDB.Structures.Signature mdbSignature)
        {
            
            if (mdbSignature != null)
            {
                return new Internal.CMF.Structures.Signature()
                {
                    SignatureValue = mdbSignature.SignatureValue,
                    Hash = mdbSignature.DigestValue,
                    Version = mdbSignature.Version
                };
            }

            return null;
        }

        /// <summary>
        /// Converter for handling section-mover motor relationships. The Cmf format has
        /// these relations stored in one motor format type as a list of compatible motors.
        /// This function converts it into an MDB format.
        /// </summary>
        /// <param name="cmfMotor"></param>
        /// <returns></returns>
        private static List<SectionMotorToMoverMotor> ConvertCMFSectionMotorToMoverMotors(Motor cmfMotor)
        {
            // Returns an empty list, not null, for motors that are neither movers nor sections.
            var outList = new List<SectionMotorToMoverMotor>();
            var moverData = cmfMotor.TypeSpecificData as PMLinearMoverData;
            if(moverData != null) 
            {
                // Each compatible section becomes a row with this motor as the mover, e.g. mover
                // 10 with sections [4, 5] gives (section 4, mover 10) and (section 5, mover 10).
                foreach (var sectionMotorId in moverData.CompatibleSectionMtrIds)
                {
                    outList.Add(new SectionMotorToMoverMotor()
                    {
                        MoverMotorID = cmfMotor.BasicData.MotorID,
                        SectionMotorID = sectionMotorId
                    });
                }
                return outList;
            }

            var sectionData = cmfMotor.TypeSpecificData as PMLinearSectionData;
            if(sectionData != null)
            {
                // For a section the roles flip: this motor's ID fills SectionMotorID and each
                // listed ID becomes the mover.
                foreach (var moverMotorId in sectionData.CompatibleMoverMtrIds)
                {
                    outList.Add(new SectionMotorToMoverMotor()
                    {
                        MoverMotorID = moverMotorId,
                        SectionMotorID = cmfMotor.BasicData.MotorID
                    });
                }
                return outList;
            }

            return outList;
        }
    }
}
