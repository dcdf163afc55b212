/*
 * Row shape for the PMLinearMoverMotor table. It has the PMLinearMotor columns minus Resistance,
 * Inductance, CommutationOffset and FactoryAligned, plus CenterOfMassOffset and TrackMoverLength.
 */
using MotionDatabaseTools.Internal.MDB.Attributes;
using MotionDatabaseTools.Internal.Utilities.Attributes;

namespace MotionDatabaseTools.Internal.MDB.Structures
{
	class PMLinearMoverMotor
	{
		/// <summary>
		/// Key located by PrimaryKeyHelper and written on insert as set, since MDBSkipValueOnInsert
		/// is absent.
		/// </summary>
		[MDBPrimaryKey]
		[ConverterSkipProperty]
		public int MotorID { get; set; }

		public double PolePitch { get; set; }

		public double MovingMass { get; set; }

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

		public double RatedVelocity { get; set; }

		public double MaxVelocity { get; set; }

		public int DampCoefficient { get; set; }

		public double Acceleration { get; set; }

		/// <summary>
		/// Doubles go into SQL through plain ToString().
		/// </summary>
		public double CenterOfMassOffset { get; set; }

		public double TrackMoverLength { get; set; }
	}
}
