/*
 * Row shape for the InductionRotaryMotor table, the name QueryBuilder derives from this class. All
 * of its properties are version-independent.
 */
using MotionDatabaseTools.Internal.MDB.Attributes;
using MotionDatabaseTools.Internal.Utilities.Attributes;

namespace MotionDatabaseTools.Internal.MDB.Structures
{
	class InductionRotaryMotor
	{
		/// <summary>
		/// Primary key located by PrimaryKeyHelper and written on insert, since
		/// MDBSkipValueOnInsert is absent. GetPrimaryKeyNameAndValue reports it as "MotorID".
		/// </summary>
		[MDBPrimaryKey]
		[ConverterSkipProperty]
		public int MotorID { get; set; }

		/// <summary>
		/// A short, written by ToValueString as a bare number.
		/// </summary>
		public short PolesPerRev { get; set; }

		public double Inertia { get; set; }

		public double Frequency { get; set; }

		public double FluxCurrent { get; set; }

		public double StatorResistance { get; set; }

		public double StatorLeakageReactance { get; set; }

		public double MagnetizationReactance { get; set; }

		public double RotorResistance { get; set; }

		public double RotorLeakageReactance { get; set; }

		public double TorqueConstant { get; set; }

		public double RatedTorque { get; set; }

		public double RatedVelocity { get; set; }

		public double MaxVelocity { get; set; }

		public int DampCoefficient { get; set; }

		public double Acceleration { get; set; }
	}
}
