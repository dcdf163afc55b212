/*
 * Attributes that tag row-class properties for database handling. PrimaryKeyHelper looks for
 * MDBPrimaryKey and MDBObjectsChecker looks for MDBSkipValueOnInsert. MDBDatabaseParameter
 * supplies an OleDbParameter factory for binary columns.
 */
using System;
using System.Data.OleDb;

namespace MotionDatabaseTools.Internal.MDB.Attributes
{
	[AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
	internal sealed class MDBDatabaseParameterAttribute : Attribute
	{
		readonly MDBDatabaseParameterType databaseParameterType_;

		public MDBDatabaseParameterAttribute(MDBDatabaseParameterType databaseParameterType)
		{
			databaseParameterType_ = databaseParameterType;
		}

		/// <summary>
		/// Returns a factory that wraps a property value in an OleDbParameter. Only BlobData is
		/// handled, so any other value throws NotSupportedException here, not when the attribute is
		/// constructed.
		/// </summary>
		public Func<object, OleDbParameter> GetDatabaseParameterCreateFunction()
		{
			if (databaseParameterType_ == MDBDatabaseParameterType.BlobData)
				return BuildBlobData;

			throw new NotSupportedException();
		}

		private static OleDbParameter BuildBlobData(object blobData) => new OleDbParameter("@BlobData", OleDbType.LongVarBinary) { Value = blobData };
	}

	[AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
	internal sealed class MDBFindByNameAttribute : Attribute
	{
		public MDBFindByNameAttribute() { }
	}

	[AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
	internal sealed class MDBColumnNameAttribute : Attribute
	{
		public MDBColumnNameAttribute(string columnName)
		{
			ColumnName = columnName;
		}

		public string ColumnName { get; }
	}

	[AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
	internal sealed class MDBPrimaryKeyAttribute : Attribute
	{
		public MDBPrimaryKeyAttribute() { }
	}

	[AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
	internal sealed class MDBSkipValueOnInsertAttribute : Attribute
	{
		public MDBSkipValueOnInsertAttribute() { }
	}
}
