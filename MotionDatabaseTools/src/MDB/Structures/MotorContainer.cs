/*
 * Groups one motor's Motor row with its type-specific row, feedback device, load, signature, link
 * rows and import history entry.
 */
using MotionDatabaseTools.Internal.Utilities;
using System.Collections.Generic;
using MotionDatabaseTools.Internal.MDB.Structures;

namespace MotionDatabaseTools.Internal.MDB.Structures
{
	class MotorContainer
	{
		public Motor Motor { get; set; }

		/// <summary>
		/// Typed as object, so it accepts any row instance.
		/// </summary>
		public object MotorTypeData { get; set; }

		public FeedbackDevice FeedbackDevice { get; set; }

		public Load Load { get; set; }

		public Signature Signature { get; set; }

		/// <summary>
		/// The lists and ImportHistory start non-null, while the single-row properties start null
		/// until they are assigned.
		/// </summary>
		public List<MotorFamily> MotorFamilies { get; set; } = new List<MotorFamily>();

		public List<MotorToMotorFamily> MotorToMotorFamilies { get; set; } = new List<MotorToMotorFamily>();

		public List<MotorToDriveType> MotorToDriveTypes { get; set; } = new List<MotorToDriveType>();

		public List<MotorFamilyToDriveType> MotorFamilyToDriveTypes { get; set; } = new List<MotorFamilyToDriveType>();

		public List<SectionMotorToMoverMotor> SectionMotorToMoverMotors { get; set; } = new List<SectionMotorToMoverMotor>();

		public ImportHistory ImportHistory { get; set; } = new ImportHistory();
	}
}
