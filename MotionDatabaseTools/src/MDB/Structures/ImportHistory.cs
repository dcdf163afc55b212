/*
 * Row shape for the ImportHistory table, with ID left out of inserts.
 */
using System;
using MotionDatabaseTools.Internal.MDB.Attributes;

namespace MotionDatabaseTools.Internal.MDB.Structures
{
	class ImportHistory
	{
		[MDBPrimaryKey]
		[MDBSkipValueOnInsert]
		public int ID { get; set; }

		public short SerialNum { get; set; }

		public DateTime ImportTime { get; set; }

		/// <summary>
		/// C# forbids a member named like its enclosing type, so the column name comes from this
		/// attribute.
		/// </summary>
		[MDBColumnName("ImportHistory")]
		public string ImportHistory_1 { get; set; } = String.Empty;
	}
}
