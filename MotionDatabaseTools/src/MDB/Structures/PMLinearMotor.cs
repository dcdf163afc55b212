/*
 * Row shape for the PMLinearMotor table, named from this class. No property carries VersionRange,
 * so MDBObjectsChecker keeps every column for every database version.
 */
using MotionDatabaseTools.Internal.MDB.Attributes;
using MotionDatabaseTools.Internal.Utilities.Attributes;

namespace MotionDatabaseTools.Internal.MDB.Structures
{
	class PMLinearMotor
	{
		/// <summary>
		/// Primary key that inserts write as given, because MDBSkipValueOnInsert is absent, so set
		/// it before building the INSERT.
		/// </summary>
		[MDBPrimaryKey]
		[ConverterSkipProperty]
		public int MotorID { get; set; }

		public double PolePitch { get; set; }

		public double MovingMass { get; set; }

		public double Resistance { get; set; }

		public double Inductance { get; set; }

		public double FluxSaturation1 { get; set; }

		public double FluxSaturation2 { get; set; }

		public double FluxSaturation3 { get; set; }

		public double FluxSaturation4 { get; set; }

		public double FluxSaturation5 { get; set; }

		public double FluxSaturation6 { get; set; }

		public double FluxSaturation7 { get; set; }

		public double FluxSaturation8 { get; set; }

		public double RatedForce { get; set; }

		public double ForceConstant { get; set; }

		public double VoltageConstant { get; set; }

		public double CommutationOffset { get; set; }

		public double RatedVelocity { get; set; }

		public double MaxVelocity { get; set; }

		public int DampCoefficient { get; set; }

		/// <summary>
		/// A bool, so ToValueString writes True or False unquoted.
		/// </summary>
		public bool FactoryAligned { get; set; }

		public double Acceleration { get; set; }
	}
}
