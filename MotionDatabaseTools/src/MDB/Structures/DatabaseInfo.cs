/*
 * Row shape for the DatabaseInfo table, keyed on MajorRev, which inserts write because it lacks
 * MDBSkipValueOnInsert.
 */
using MotionDatabaseTools.Internal.MDB.Attributes;
using System.Data.OleDb;
namespace MotionDatabaseTools.Internal.MDB.Structures
{
	class DatabaseInfo
	{
		[MDBPrimaryKey]
		public byte MajorRev { get; set; }

		public byte MinorRev { get; set; }

		public bool HasBeenModified { get; set; }
	}
}
