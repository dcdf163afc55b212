/*
 * Row shape for the Signature table, holding two binary blobs that are sent as LongVarBinary
 * parameters.
 */
using MotionDatabaseTools.Internal.MDB.Attributes;
using MotionDatabaseTools.Internal.Utilities.Attributes;
using System;

namespace MotionDatabaseTools.Internal.MDB.Structures
{
	/// <summary>
	/// IsObjectForDatabaseVersion returns false for any version that IsVersionInRange rejects for
	/// 15 upward.
	/// </summary>
	[VersionRange(15, uint.MaxValue)]
	class Signature
	{
		[MDBPrimaryKey]
		[MDBSkipValueOnInsert]
		[ConverterSkipProperty]
		public int ID { get; set; }

		public int Version { get; set; }

		/// <summary>
		/// C# forbids a member named like its enclosing type, hence this mapping to the Signature
		/// column.
		/// </summary>
		[MDBColumnName("Signature")]
		[MDBDatabaseParameter(MDBDatabaseParameterType.BlobData)]
		public byte[] SignatureValue { get; set; }

		[MDBDatabaseParameter(MDBDatabaseParameterType.BlobData)]
		public byte[] DigestValue { get; set; }

		[MDBFindByName]
		public string CatalogNumber { get; set; } = String.Empty;
	}
}
