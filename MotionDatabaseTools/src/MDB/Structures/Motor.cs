/*
 * Row shape for the Motor table. ID is left out of inserts and CatalogNumber carries
 * MDBFindByName. BlobData is sent as a binary parameter rather than as SQL text.
 */
using MotionDatabaseTools.Internal.MDB.Attributes;
using MotionDatabaseTools.Internal.Utilities.Attributes;

namespace MotionDatabaseTools.Internal.MDB.Structures
{
	class Motor
	{
		[MDBPrimaryKey]
		[MDBSkipValueOnInsert]
		[ConverterSkipProperty]
		public int ID { get; set; }

		public int MotorID { get; set; }

		[MDBFindByName]
		public string CatalogNumber { get; set; } = "";

		[ConverterPropertyNameTarget("MotorType")]
		public short MotorTypeID { get; set; }

		[ConverterSkipProperty]
		public int FeedbackDeviceID { get; set; }

		public float MotorUnits { get; set; }

		public int OldFormatMotorID { get; set; }

		public byte MotorPolarity { get; set; }

		public double RatedVoltage { get; set; }

		public double RatedCurrent { get; set; }

		public double PeakCurrent { get; set; }

		public double RatedPower { get; set; }

		public double OverloadLimit { get; set; }

		public bool IntegralThermostat { get; set; }

		public int Cthwa { get; set; }

		public double Rthwa { get; set; }

		[ConverterSkipProperty]
		public int LoadID { get; set; }

		public int LoadTypeID { get; set; }
		/// <summary>
		/// Applies only to database versions that IsVersionInRange accepts for the range 11 to
		/// uint.MaxValue; for any other version MDBObjectsChecker reports it as not present.
		/// </summary>
		[VersionRange(11, uint.MaxValue)]
		public double MtrMaxWindingTemp { get; set; }

		/// <summary>
		/// Defaults to a zero-filled 256-byte array, so a new Motor starts with a non-null blob.
		/// </summary>
		[MDBDatabaseParameter(MDBDatabaseParameterType.BlobData)]
		public byte[] BlobData { get; set; } = new byte[256];
	}
}
