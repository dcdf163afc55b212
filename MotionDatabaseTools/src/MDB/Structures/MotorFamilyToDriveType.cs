/*
 * Link row with no MDBPrimaryKey property, so PrimaryKeyHelper calls on it throw
 * ApplicationException.
 */
namespace MotionDatabaseTools.Internal.MDB.Structures
{
	class MotorFamilyToDriveType
	{
		public int MotorFamilyID { get; set; }

		public int DriveTypeID { get; set; }

		public int FirmwareMajorRev { get; set; }

		public int FirmwareMinorRev { get; set; }
	}
}
