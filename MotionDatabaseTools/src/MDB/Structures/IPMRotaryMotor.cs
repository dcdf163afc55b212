/*
 * Row shape for the IPMRotaryMotor table, whose name QueryBuilder takes from this class. No
 * VersionRange appears here, so MDBObjectsChecker treats every property as present in every
 * database version.
 */
using MotionDatabaseTools.Internal.MDB.Attributes;
using MotionDatabaseTools.Internal.Utilities.Attributes;

namespace MotionDatabaseTools.Internal.MDB.Structures
{
	class IPMRotaryMotor
	{
		/// <summary>
		/// Primary key found by PrimaryKeyHelper. It lacks MDBSkipValueOnInsert, so INSERT includes
		/// it and it must be set before inserting.
		/// </summary>
		[MDBPrimaryKey]
		[ConverterSkipProperty]
		public int MotorID { get; set; }

		public short PolesPerRev { get; set; }

		public double Inertia { get; set; }

		public double Resistance { get; set; }

		public double LdInductance { get; set; }

		public double LqInductance { get; set; }

		public double LdFluxSaturation { get; set; }

		public double LqFluxSaturation1 { get; set; }

		public double LqFluxSaturation2 { get; set; }

		public double LqFluxSaturation3 { get; set; }

		public double LqFluxSaturation4 { get; set; }

		public double LqFluxSaturation5 { get; set; }

		public double LqFluxSaturation6 { get; set; }

		public double LqFluxSaturation7 { get; set; }

		public double LqFluxSaturation8 { get; set; }

		public double RatedTorque { get; set; }

		public double TorqueConstant { get; set; }

		public double VoltageConstant { get; set; }

		public double CommutationOffset { get; set; }

		public double RatedVelocity { get; set; }

		public double MaxVelocity { get; set; }

		public int DampCoefficient { get; set; }

		/// <summary>
		/// ToValueString leaves bools unquoted, writing True or False.
		/// </summary>
		public bool FactoryAligned { get; set; }

		public double Acceleration { get; set; }
	}
}
