using MotionDatabaseTools.Internal.MDB.Attributes;
using MotionDatabaseTools.Internal.MDB.Utilities;
using MotionDatabaseTools.Internal.Utilities;
using System.Collections;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Reflection;

namespace MotionDatabaseTools.Internal.MDB
{
	/// <summary>
	/// Provides methods that set the values on <see cref="object" /> into the MDB
	/// </summary>
	internal static class MDBObjectSetter
	{
		/// <summary>
		/// Updates the <see cref="object" /> into the database
		/// </summary>
		/// <param name="data">The object populated with the values to insert into the
		/// database.</param>
		/// <param name="databaseVersion">The major revision version of the database.</param>
		/// <param name="db">The <see cref="IDatabase"/> to pass the query onto.</param>
		/// <exception cref="System.ApplicationException">Affected row count is out of expected
		/// range.</exception>
		public static void Update(object data, uint databaseVersion, IDatabase db)
		{
			// A type not meant for this database version is skipped silently with no query or row
			// check.
			if (data.GetType().IsObjectForDatabaseVersion(databaseVersion))
			{
				var (propertyValues, parameters) = GetPropertiesAndParametersToWrite(data, databaseVersion);

				var primaryKeyNameAndValue = PrimaryKeyHelper.GetPrimaryKeyNameAndValue(data);
				string updateQuery = QueryBuilder.GetUpdateQuery(
					data.GetType(), propertyValues, primaryKeyNameAndValue);

				// An update must touch exactly one row; zero means no record had the key, and more
				// means the key was not unique. Either throws.
				CheckNumberOfAffectedRows(db.QueryAndReturnNumberOfAffectedRows(
					updateQuery, parameters), expectedRange: new InclusiveRange(1, 1));
			}
		}

		/// <summary>
		/// Inserts the <paramref name="data" /> into the database.
		/// </summary>
		/// <param name="data">The object populated with the 
		/// values to insert into the database.</param>
		/// <param name="databaseVersion">The major revision version of the database.</param>
		/// <param name="db">The <see cref="IDatabase"/> to pass the query onto.</param>
		/// <exception cref="System.ApplicationException">Affected row count is out of expected
		/// range.</exception>
		public static void Add(object data, uint databaseVersion, IDatabase db)
		{
			if (data.GetType().IsObjectForDatabaseVersion(databaseVersion))
			{
				var (propertyValues, parameters) = GetPropertiesAndParametersToWrite(data, databaseVersion);

				string insertQuery = QueryBuilder.GetInsertQuery(
					data.GetType(), propertyValues);

				// An insert must add exactly one row or it throws.
				CheckNumberOfAffectedRows(db.QueryAndReturnNumberOfAffectedRows(
					insertQuery, parameters), expectedRange: new InclusiveRange(1, 1));
			}
		}

		/// <summary>
		/// Inserts all the items in the <paramref name="dataSet"/> into the database.
		/// This method exists to make it easier to insert multiple records at the same time. 
		/// Unlike <see cref="Add"/>, the number of affected rows returned by
		/// <see cref="IDatabase.QueryAndReturnNumberOfAffectedRows"/> is not checked.
		/// </summary>
		/// <param name="dataSet">A <see cref="IList"/> of objects populated with the 
		/// values to insert into the database.</param>
		/// <param name="databaseVersion">The major revision version of the database.</param>
		/// <param name="db">The <see cref="IDatabase"/> to pass the query onto.</param>
		public static void AddAndDoNotCheckResult(IList dataSet, uint databaseVersion, IDatabase db)
		{
			foreach (object data in dataSet)
			{
				if (data.GetType().IsObjectForDatabaseVersion(databaseVersion))
				{
					var (propertyValues, parameters) = GetPropertiesAndParametersToWrite(data, databaseVersion);

					string insertQuery = QueryBuilder.GetInsertQuery(
						data.GetType(), propertyValues);

					// The row count is returned but ignored, so a failed insert here goes
					// unnoticed.
					db.QueryAndReturnNumberOfAffectedRows(insertQuery, parameters);
				}
			}
		}

		/// <summary>
		/// Checks the affected row count is in the expected range.
		/// </summary>
		/// <exception cref="System.ApplicationException">Affected row count is out of expected
		/// range.</exception>
		private static void CheckNumberOfAffectedRows(
			uint numberOfAffectedRows, InclusiveRange expectedRange)
		{
			if (!expectedRange.IsInRange(numberOfAffectedRows))
			{
				throw new System.ApplicationException("Unexpected number of affected rows. " +
					$"Expected between {expectedRange} of affected rows, " +
					$"instead {numberOfAffectedRows} rows were affected.");
			}
		}

		/// <summary>
		/// Gets the property value pairs and <see cref="System.Data.OleDb.OleDbParameter"/> to insert
		/// the <see cref="object" /> into the database.
		/// </summary>
		/// <param name="data">The object populated with the values to insert into the
		/// database.</param>
		/// <param name="databaseVersion">The major revision version of the database.</param>
		private static (Dictionary<string, object> propertyValues, List<OleDbParameter> parameters) 
			GetPropertiesAndParametersToWrite<T>(T data, uint databaseVersion)
		{
			var propertyValues = new Dictionary<string, object>();
			var parameters = new List<OleDbParameter>();
			foreach (PropertyInfo propertyInfo in data.GetType().GetProperties())
			{
				// Properties not for this database version, and skipped properties, are left out of
				// the write.
				if (propertyInfo.IsPropertyNotForDatabaseVersion(databaseVersion) ||
					propertyInfo.IsPropertySkipped())
					continue;

				object propertyValue = propertyInfo.GetValue(data, null);

				var parameter = GetParameterOrDefault(propertyInfo, propertyValue);
				parameters.AddIfNotNull(parameter);

				var mdbColumnName = propertyInfo.GetAttributeOrNull<MDBColumnNameAttribute>();
				// A property with a parameter gets a "?" placeholder, and its parameter is added
				// in property order, so placeholders and parameters must stay in the same
				// sequence. Other values go into the query directly.
				propertyValues.Add(mdbColumnName == null ? propertyInfo.Name :
					mdbColumnName.ColumnName, parameter == null ?
					propertyValue : "?");
			}

			return (propertyValues, parameters);
		}

		private static System.Data.OleDb.OleDbParameter GetParameterOrDefault(
			ICustomAttributeProvider attributeProvider, object value)
		{
			// Without an MDBDatabaseParameterAttribute this returns null, meaning the value is
			// written inline.
			return attributeProvider.GetAttributeOrNull<MDBDatabaseParameterAttribute>()?
				.GetDatabaseParameterCreateFunction().Invoke(value);
		}
	}
}
