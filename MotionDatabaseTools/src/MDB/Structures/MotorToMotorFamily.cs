/*
 * Link row read by the NOT EXISTS subquery in GetAllNonStandardMotorsQuery.
 */
namespace MotionDatabaseTools.Internal.MDB.Structures
{
	class MotorToMotorFamily
	{
		public int MotorFamilyID { get; set; }

		public int MotorID { get; set; }
	}
}
