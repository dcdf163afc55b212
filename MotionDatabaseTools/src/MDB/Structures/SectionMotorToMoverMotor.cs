/*
 * Keyless link row pairing a section motor ID with a mover motor ID.
 */
namespace MotionDatabaseTools.Internal.MDB.Structures
{
	class SectionMotorToMoverMotor
	{
		public int SectionMotorID { get; set; }

		public int MoverMotorID { get; set; }
	}
}
