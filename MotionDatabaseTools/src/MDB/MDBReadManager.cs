using MotionDatabaseTools.Internal.MDB.Structures;
using MotionDatabaseTools.Internal.MDB.Utilities;
using MotionDatabaseTools.Internal.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MType = MotionDatabaseTools.Internal.Utilities.MotorType;

namespace MotionDatabaseTools.Internal.MDB
{
	/// <summary>
	/// This class should be used when reading <see cref="IDatabase"/>.
	/// </summary>
	internal sealed class MDBReadManager : MDBManager
	{
		/// <summary>
		/// Gets the <see cref="Structures.DatabaseInfo"/> from the 
		/// <see cref="IDatabase"/> the <see cref="MDBReadManager"/>
		/// contains.
		/// </summary>
		private DatabaseInfo DatabaseInfo { get; }

		/// <summary>
		/// Constructs an <see cref="MDBReadManager"/> with a reference 
		/// to an <see cref="IDatabase"/>. All <see cref="MDB"/> requests 
		/// will pass on to the <see cref="IDatabase"/> provided.
		/// </summary>
		public MDBReadManager(IDatabase database) : base(database)
		{
			// GetOne requires exactly one DatabaseInfo row; any other count throws, so
			// constructing a manager fails on a database without a single info record. Its
			// MajorRev then gates every later query.
			DatabaseInfo = (DatabaseInfo)MDBObjectGetter.GetOne(typeof(DatabaseInfo), 0, Database);
		}

		/// <summary>
		/// Gets <see cref="Structures.DatabaseInfo"/> of the 
		/// <see cref="IDatabase"/> the <see cref="MDBReadManager"/> 
		/// contains.
		/// <para>E.G. This can be used for checking the Revision 
		/// Version of the <see cref="IDatabase"/> instead of creating 
		/// <see cref="MDBReadManager"/>.</para>
		/// </summary>
		public DatabaseInfo GetDatabaseInfo() => DatabaseInfo;

		/// <summary>
		/// Reads all <see cref="MotorContainer"/> with valid references.
		/// So no non-standard <see cref="Structures.Motor"/> with invalid references.
		/// </summary>
		public List<MotorContainer> ReadAllExportable()
		{
			List<MotorContainer> motorContainers = new List<MotorContainer>();
			// Each motor is expanded into a container holding its type data, load, feedback
			// device, family links and drive links, so it can be matched and written as a unit.
			foreach (Motor motor in MDBObjectGetter.GetAllNonStandardMotors(DatabaseInfo.MajorRev, Database).CastContents<Motor>())
			{
				// GetOneOrMore requires at least one row, so a motor with no family link throws
				// here instead of yielding an empty list.
				List<MotorToMotorFamily> motorToMotorFamilies = MDBObjectGetter.GetOneOrMoreWhereFieldIsValue(
					typeof(MotorToMotorFamily), nameof(MotorToMotorFamily.MotorID), motor.ID,
					DatabaseInfo.MajorRev, Database).CastContents<MotorToMotorFamily>();
				// Only the catalog number is set because it is the field used for the name match;
				// a motor without a matching signature leaves Signature null.
				Signature signature = new Signature { CatalogNumber = motor.CatalogNumber };
				motorContainers.Add(new MotorContainer
				{
					Motor = motor,
					MotorTypeData = GetMotorTypeData(motor),
					FeedbackDevice = MDBObjectGetter.GetOneWherePrimaryKeyIsValue(
						typeof(FeedbackDevice), motor.FeedbackDeviceID, DatabaseInfo.MajorRev, Database).Cast<FeedbackDevice>(),
					Load = MDBObjectGetter.GetOneWherePrimaryKeyIsValue(
						typeof(Load), motor.LoadID, DatabaseInfo.MajorRev, Database).Cast<Load>(),
					MotorFamilies = GetMotorFamilies(motorToMotorFamilies),
					MotorToMotorFamilies = motorToMotorFamilies,
					MotorToDriveTypes = MDBObjectGetter.GetOneOrMoreWhereFieldIsValue(
						typeof(MotorToDriveType), nameof(MotorToDriveType.MotorID), motor.ID,
						DatabaseInfo.MajorRev, Database).CastContents<MotorToDriveType>(),
					SectionMotorToMoverMotors = GetSectionMotorToMoverMotors(motor),
					Signature = MDBObjectGetter.GetOneOrLessWhereFindByNameMatches(
						signature, DatabaseInfo.MajorRev, Database)?.Cast<Signature>()
				});
			}
			return motorContainers;
		}

		/// <summary>
		/// Searches the database for a <see cref="Signature"/> with the <see cref="
		/// Signature.CatalogNumber"/> same as the given <paramref name="
		/// mdbSignature"/>. If a record with a matching catalog
		/// number to the one in the <paramref name="mdbSignature"/> is found in the
		/// database, then the <paramref name="mdbSignature"/> will have it's ID
		/// assigned to the matching database records ID.
		/// </summary>
		private void FindSignatureInDatabase(Signature mdbSignature)
		{
			Signature signature = MDBObjectGetter.GetOneOrLessWhereFindByNameMatches(
				mdbSignature, DatabaseInfo.MajorRev, Database)?.Cast<Signature>();

			if (signature != null)
			{
				mdbSignature.ID = signature.ID;
			}
		}

		/// <summary>
		/// Assigns all the ids on the IDs in each <see cref="MotorContainer"/>.
		/// Motors whose CatalogNumber match with ones in the database will be 
		/// assigned the databases matching ID.
		/// </summary>
		public void FindMotorsInDatabase(List<MotorContainer> motors)
		{
			foreach (MotorContainer motorContainer in motors)
			{
				// The loop runs backwards because matched families are removed from the list
				// inside it; a forward loop would skip the element after each removal.
				for (int motorFamilyIndex = motorContainer.MotorFamilies.Count - 1;
					motorFamilyIndex >= 0; motorFamilyIndex--)
				{
					MotorFamily motorFamily = motorContainer.MotorFamilies[motorFamilyIndex];

					// GetOneOrLessWhereFindByNameMatches allows zero or one match, so two existing
					// families with the same name throw rather than picking one.
					MotorFamily matchingMotorFamily = MDBObjectGetter.GetOneOrLessWhereFindByNameMatches(
						motorFamily, DatabaseInfo.MajorRev, Database)?.Cast<MotorFamily>();
					if (matchingMotorFamily != null)
					{
						List<MotorFamilyToDriveType> motorFamilyToDriveTypesInDatabase =
							MDBObjectGetter.GetOneOrMoreWhereFieldIsValue(
							typeof(MotorFamilyToDriveType), nameof(MotorFamilyToDriveType.MotorFamilyID),
							matchingMotorFamily.ID, DatabaseInfo.MajorRev, Database).CastContents<MotorFamilyToDriveType>();

						// The matched family's links whose drive type already exists for it are
						// dropped so they are not inserted twice. Removal inside the loop is why
						// the index counts down.
						for (int motorFamilyToDriveTypeIndex = motorContainer.MotorFamilyToDriveTypes.Count - 1;
							motorFamilyToDriveTypeIndex >= 0; motorFamilyToDriveTypeIndex--)
						{
							foreach (MotorFamilyToDriveType motorFamilyToDriveTypeInDatabase in motorFamilyToDriveTypesInDatabase)
							{
								if (motorContainer.MotorFamilyToDriveTypes[motorFamilyToDriveTypeIndex].MotorFamilyID == motorFamily.ID &&
									motorContainer.MotorFamilyToDriveTypes[motorFamilyToDriveTypeIndex].DriveTypeID ==
									motorFamilyToDriveTypeInDatabase.DriveTypeID)
								{
									motorContainer.MotorFamilyToDriveTypes.RemoveAt(motorFamilyToDriveTypeIndex);
									break;
								}
							}
						}

						// Links pointing at the local family ID are rewritten to the existing
						// family's ID before that family is removed; after removal the old ID
						// could no longer be traced.
						foreach (MotorToMotorFamily motorToMotorFamily in motorContainer.MotorToMotorFamilies)
						{
							if (motorToMotorFamily.MotorFamilyID == motorFamily.ID)
							{
								motorToMotorFamily.MotorFamilyID = matchingMotorFamily.ID;
							}
						}
						motorContainer.MotorFamilies.RemoveAt(motorFamilyIndex);
					}
				}

				object matchingDatabaseMotor = MDBObjectGetter.GetOneOrLessWhereFindByNameMatches(
						motorContainer.Motor, DatabaseInfo.MajorRev, Database);

				// When the motor already exists, its ID and the IDs of its load and feedback
				// device are adopted. Container and motor fields are set in pairs so the foreign
				// keys stay consistent with the objects they point to.
				if (matchingDatabaseMotor != null)
				{
					Motor matchingMotor = matchingDatabaseMotor.Cast<Motor>();
					motorContainer.Motor.ID = matchingMotor.ID;
					motorContainer.Load.ID = matchingMotor.LoadID;
					motorContainer.Motor.LoadID = matchingMotor.LoadID;
					motorContainer.FeedbackDevice.ID = matchingMotor.FeedbackDeviceID;
					motorContainer.Motor.FeedbackDeviceID = matchingMotor.FeedbackDeviceID;

					// The motor-type data shares the motor's primary key, so it must follow the
					// adopted motor ID.
					PrimaryKeyHelper.SetPrimaryKeyValue(motorContainer.MotorTypeData, motorContainer.Motor.ID);

					List<MotorToDriveType> motorToDriveTypesInDatabase =
						MDBObjectGetter.GetOneOrMoreWhereFieldIsValue(
						typeof(MotorToDriveType), nameof(MotorToDriveType.MotorID), motorContainer.Motor.ID,
						DatabaseInfo.MajorRev, Database).CastContents<MotorToDriveType>();

					// Every local link is restamped with the adopted motor ID, and a link matching
					// an existing row on drive type and both firmware revisions is removed. The
					// break means one existing row cancels at most one local link.
					motorContainer.MotorToDriveTypes.ForEach(motorToDriveType => motorToDriveType.MotorID = motorContainer.Motor.ID);
					foreach (MotorToDriveType motorToDriveTypeInDatabase in motorToDriveTypesInDatabase)
					{
						for (int index = motorContainer.MotorToDriveTypes.Count - 1; index >= 0; index--)
						{
							if (motorToDriveTypeInDatabase.DriveTypeID == motorContainer.MotorToDriveTypes[index].DriveTypeID &&
								motorToDriveTypeInDatabase.FirmwareMajorRev == motorContainer.MotorToDriveTypes[index].FirmwareMajorRev &&
								motorToDriveTypeInDatabase.FirmwareMinorRev == motorContainer.MotorToDriveTypes[index].FirmwareMinorRev)
							{
								motorContainer.MotorToDriveTypes.RemoveAt(index);
								break;
							}
						}
					}

					List<MotorToMotorFamily> motorToMotorFamiliesInDatabase =
						MDBObjectGetter.GetOneOrMoreWhereFieldIsValue(
						typeof(MotorToMotorFamily), nameof(MotorToMotorFamily.MotorID), motorContainer.Motor.ID,
						DatabaseInfo.MajorRev, Database).CastContents<MotorToMotorFamily>();

					// Same rule for family links: a link whose family already belongs to this
					// motor is dropped, along with the family itself so it is not inserted again.
					motorContainer.MotorToMotorFamilies.ForEach(motorToMotorFamily => motorToMotorFamily.MotorID = motorContainer.Motor.ID);
					foreach (MotorToMotorFamily motorToMotorFamilyInDatabase in motorToMotorFamiliesInDatabase)
					{
						for (int index = motorContainer.MotorToMotorFamilies.Count - 1; index >= 0; index--)
						{
							if (motorToMotorFamilyInDatabase.MotorFamilyID == motorContainer.MotorToMotorFamilies[index].MotorFamilyID)
							{
								motorContainer.MotorToMotorFamilies.RemoveAt(index);
								break;
							}
						}

						for (int index = motorContainer.MotorFamilies.Count - 1; index >= 0; index--)
						{
							if (motorToMotorFamilyInDatabase.MotorFamilyID ==
								motorContainer.MotorFamilies[index].ID)
							{
								motorContainer.MotorFamilies.RemoveAt(index);
								break;
							}
						}
					}

					// Names are copied from the existing load and feedback device so later writes
					// keep the stored names.
					Load load = MDBObjectGetter.GetOneWherePrimaryKeyIsValue(
							typeof(Load), motorContainer.Motor.LoadID, DatabaseInfo.MajorRev, Database).Cast<Load>();
					motorContainer.Load.Name = load.Name;

					FeedbackDevice feedbackDevice = MDBObjectGetter.GetOneWherePrimaryKeyIsValue(
							typeof(FeedbackDevice), motorContainer.Motor.FeedbackDeviceID, DatabaseInfo.MajorRev, Database).Cast<FeedbackDevice>();
					motorContainer.FeedbackDevice.Name = feedbackDevice.Name;

				}
				else
				{
					// For a new motor, the load and feedback device are still matched separately
					// by name; unmatched ones keep their local IDs.
					object matchingLoad = MDBObjectGetter.GetOneOrLessWhereFindByNameMatches(
						motorContainer.Load, DatabaseInfo.MajorRev, Database);
					if (matchingLoad != null)
					{
						Load load = matchingLoad.Cast<Load>();
						motorContainer.Load.ID = load.ID;
						motorContainer.Motor.LoadID = load.ID;
					}

					object matchingFeedbackDevice = MDBObjectGetter.GetOneOrLessWhereFindByNameMatches(
						motorContainer.FeedbackDevice, DatabaseInfo.MajorRev, Database);
					if (matchingFeedbackDevice != null)
					{
						FeedbackDevice feedbackDevice = matchingFeedbackDevice.Cast<FeedbackDevice>();
						motorContainer.FeedbackDevice.ID = feedbackDevice.ID;
						motorContainer.Motor.FeedbackDeviceID = feedbackDevice.ID;
					}
				}

				if (motorContainer.Signature != null)
				{
					FindSignatureInDatabase(motorContainer.Signature);
				}
			}
		}

		/// <summary>
		/// Creates a <see cref="string"/> representation of all the records in
		/// the <see cref="ImportHistory"/> table in the database.
		/// </summary>
		public string GetHistory()
		{
			// GetAll allows any count, so an empty table reaches the message below instead of
			// throwing.
			List<ImportHistory> importHistories = MDBObjectGetter.GetAll(
					typeof(ImportHistory), DatabaseInfo.MajorRev, Database).CastContents<ImportHistory>();

			if (importHistories.IsNullOrEmpty())
			{
				return "Database has no import history.";
			}
			StringBuilder historyString = new StringBuilder();
			foreach (ImportHistory importHistory in importHistories)
			{
				Dictionary<string, object> historyDictionary =
					ObjectDictionaryConverter.ToDictionary(importHistory);

				// Each record becomes "name = value" pairs separated by a comma and line break.
				historyString.Append(historyDictionary.ToDelimiterSeparatedString(
					" = ",
					"," + Environment.NewLine));
			}

			return historyString.ToString();
		}

		private List<SectionMotorToMoverMotor> GetSectionMotorToMoverMotors(Motor motor)
		{
			if (MType.IsTrackBased((MotorTypeEnum)motor.MotorTypeID))
			{
				// A mover is looked up by MoverMotorID; the other track-based type, a section, by
				// SectionMotorID.
				string fieldName = motor.MotorTypeID == (int)MotorTypeEnum.LINEAR_TRACK_MOVER ? nameof(SectionMotorToMoverMotor.MoverMotorID) :
					nameof(SectionMotorToMoverMotor.SectionMotorID);

				var motorSectionToMoversInDatabase = MDBObjectGetter.GetOneOrMoreWhereFieldIsValue(
					typeof(SectionMotorToMoverMotor), fieldName, motor.ID,
					DatabaseInfo.MajorRev, Database).CastContents<SectionMotorToMoverMotor>();

				List<SectionMotorToMoverMotor> distinctMotorSectionToMovers = new List<SectionMotorToMoverMotor>();
				foreach (var motorSectionToMover in motorSectionToMoversInDatabase)
				{
					// Row IDs on the link are translated into each motor's MotorID value; each
					// lookup must return exactly one motor or it throws.
					int sectionMotorID = MDBObjectGetter.GetOneWhereFieldIsValue(
						typeof(Motor), nameof(Motor.ID), motorSectionToMover.SectionMotorID,
						DatabaseInfo.MajorRev, Database).Cast<Motor>().MotorID;
					int moverMotorID = MDBObjectGetter.GetOneWhereFieldIsValue(
						typeof(Motor), nameof(Motor.ID), motorSectionToMover.MoverMotorID,
						DatabaseInfo.MajorRev, Database).Cast<Motor>().MotorID;

					SectionMotorToMoverMotor newSectionMotorToMoverMotor = new SectionMotorToMoverMotor
					{
						MoverMotorID = moverMotorID,
						SectionMotorID = sectionMotorID,
					};

					// Different links can translate to the same section and mover pair, so
					// duplicates are skipped; the order of first appearance is kept.
					if (distinctMotorSectionToMovers.FindIndex(
						motorToMotor => motorToMotor.SectionMotorID == 
						newSectionMotorToMoverMotor.SectionMotorID
						&& motorToMotor.MoverMotorID == 
						newSectionMotorToMoverMotor.MoverMotorID) < 0)
					{
						distinctMotorSectionToMovers.Add(newSectionMotorToMoverMotor);
					}
				}
				return distinctMotorSectionToMovers;
			}
			return new List<SectionMotorToMoverMotor>();
		}

		private List<MotorFamily> GetMotorFamilies(List<MotorToMotorFamily> motorToMotorFamilies)
		{
			List<MotorFamily> motorFamilies = new List<MotorFamily>();

			foreach (MotorToMotorFamily motorToMotorFamily in motorToMotorFamilies)
			{
				// One family is read per link, each required to exist exactly once, so the list
				// lines up with the links it came from.
				motorFamilies.Add(MDBObjectGetter.GetOneWhereFieldIsValue(
					typeof(MotorFamily), nameof(MotorFamily.ID), motorToMotorFamily.MotorFamilyID,
					DatabaseInfo.MajorRev, Database).Cast<MotorFamily>());
			}
			return motorFamilies;
		}

		/// <summary>
		/// Gets the <see cref="object" /> that store the motor specific values in the
		/// database. (E.G. <see cref="InductionMotorVoltFrequency" />)
		/// </summary>
		private object GetMotorTypeData(Motor motor)
		{
			// The table is chosen from the motor type, and the record is keyed by the motor ID.
			return MDBObjectGetter.GetOneWherePrimaryKeyIsValue(
				MType.GetMDBType((MotorTypeEnum)motor.MotorTypeID),
				motor.ID, DatabaseInfo.MajorRev, Database);
		}
	}
}
