/*
 * Row shape for the PMLinearSectionMotor table: a caller-set MotorID key plus resistance and
 * inductance.
 */
using MotionDatabaseTools.Internal.MDB.Attributes;
using MotionDatabaseTools.Internal.Utilities.Attributes;

namespace MotionDatabaseTools.Internal.MDB.Structures
{
	class PMLinearSectionMotor
	{
		[MDBPrimaryKey]
		[ConverterSkipProperty]
		public int MotorID { get; set; }

		public double Resistance { get; set; }

		public double Inductance { get; set; }
	}
}
