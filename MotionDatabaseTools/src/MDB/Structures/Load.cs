/*
 * Row shape for the Load table, keyed on ID and searchable by Name.
 */
using MotionDatabaseTools.Internal.MDB.Attributes;
using MotionDatabaseTools.Internal.Utilities.Attributes;

namespace MotionDatabaseTools.Internal.MDB.Structures
{
	// An object that contains information on each load
	class Load
	{
		/// <summary>
		/// IsPropertySkipped leaves this out of inserts, so the new key can be read back with
		/// GetLastInsertedPrimaryKeyQuery.
		/// </summary>
		[MDBPrimaryKey]
		[MDBSkipValueOnInsert]
		[ConverterSkipProperty]
		public int ID { get; set; }

		public int TransmissionInputRevs { get; set; }

		public int TransmissionOutputRevs { get; set; }

		public double Lead { get; set; }

		public bool IntegralLimitSwitch { get; set; }

		public double LoadRatio { get; set; }

		[MDBFindByName]
		public string Name { get; set; } = "";
	}
}
