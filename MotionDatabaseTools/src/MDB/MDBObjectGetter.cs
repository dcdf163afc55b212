using MotionDatabaseTools.Internal.MDB.Attributes;
using MotionDatabaseTools.Internal.MDB.Utilities;
using MotionDatabaseTools.Internal.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MotionDatabaseTools.Internal.MDB
{
	/// <summary>
	/// Provides methods to query the database and return a <see cref="List{T}"/>
	/// of <see cref="object" /> for the type in the database.
	/// </summary>
	internal static class MDBObjectGetter
	{
		/// <summary>
		/// Gets all records of the <see cref="Type" /> specified from the database. 
		/// </summary>
		/// <param name="type">The object to populate from the database.</param>
		/// <param name="dbVersion">The version of the database from which to 
		/// retrieve the record.</param>
		/// <param name="db">The <see cref="IDatabase"/> to pass the query onto.</param>
		public static List<object> GetAll(Type type, uint dbVersion, IDatabase db)
		{
			// A range with no bounds accepts any count, including zero.
			return Get(
				query: QueryBuilder.GetSelectQuery(type),
				type: type, expectedObjectCount: new InclusiveRange(null, null),
				dbVersion: dbVersion, db: db);
		}

		/// <summary>
		/// Gets all <see cref="Structures.Motor"/> that have valid references to 
		/// the <see cref="Structures.FeedbackDevice"/>, <see cref="Structures.Load"/>, 
		/// <see cref="Structures.SectionMotorToMoverMotor"/>, <see cref="
		/// Structures.MotorToDriveType"/>, and <see cref="Structures.MotorToMotorFamily"/>
		/// tables. This is so that no non-standard motors are included that are not able to 
		/// be exported without corrupting the database.
		/// </summary>
		public static List<object> GetAllNonStandardMotors(uint dbVersion, IDatabase db)
		{
			return Get(
				query: QueryBuilder.GetAllNonStandardMotorsQuery(),
				type: typeof(Structures.Motor), expectedObjectCount: new InclusiveRange(null, null),
				dbVersion: dbVersion, db: db);
		}

		/// <summary>
		/// Gets the primary key of the last inserted record.
		/// </summary>
		/// <param name="db">The <see cref="IDatabase"/> to pass the query onto.</param>
		/// <returns>The primary key of the last inserted record.</returns>
		public static uint GetLastInsertedPrimaryKey(IDatabase db)
		{
			// The key is read from a separate query, so it must run right after the insert on the
			// same connection to return that insert's key.
			return System.Convert.ToUInt32(db.InsertWithValueReturn(
				QueryBuilder.GetLastInsertedPrimaryKeyQuery(), null));
		}

		/// <summary>
		/// Gets one record of the <see cref="Type" /> specified from the database.
		/// </summary>
		/// <param name="type">The object to populate from the database.</param>
		/// <param name="dbVersion">The version of the database from which to 
		/// retrieve the record.</param>
		/// <param name="db">The <see cref="IDatabase"/> to pass the query onto.</param>
		public static object GetOne(Type type, uint dbVersion, IDatabase db)
		{
			// The select has no filter, so this works only on tables expected to hold exactly one
			// row.
			return Get(
				query: QueryBuilder.GetSelectQuery(type),
				type: type, expectedObjectCount: new InclusiveRange(1, 1),
				dbVersion: dbVersion, db: db)[0];
		}

		/// <summary>
		/// Gets one record of the <see cref="Type" /> specified from the database.
		/// With where field name is equal to value. This must return exactly one 
		/// record.
		/// </summary>
		/// <param name="type">The object to populate from the database.</param>
		/// <param name="field">The name of the field to search by.</param>
		/// <param name="value">The value the field must equal to find record.</param>
		/// <param name="dbVersion">The version of the database from which to 
		/// retrieve the record.</param>
		/// <param name="db">The <see cref="IDatabase"/> to pass the query onto.</param>
		public static object GetOneWhereFieldIsValue(Type type, string field,
			object value, uint dbVersion, IDatabase db)
		{
			return Get(
				type, new Dictionary<string, object> { { field, value } },
				expectedObjectCount: new InclusiveRange(1, 1),
				dbVersion: dbVersion, db: db)[0];
		}

		/// <summary>
		/// Gets all record of the <see cref="Type" /> specified from the database.
		/// With where field name is equal to value.
		/// </summary>
		/// <param name="type">The object to populate from the database.</param>
		/// <param name="field">The name of the field to search by.</param>
		/// <param name="value">The value the field must equal to find record.</param>
		/// <param name="dbVersion">The version of the database from which to 
		/// retrieve the record.</param>
		/// <param name="db">The <see cref="IDatabase"/> to pass the query onto.</param>
		public static List<object> GetWhereFieldIsValue(Type type, string field,
			object value, uint dbVersion, IDatabase db)
		{
			return Get(
				type: type, fieldsToValues: new Dictionary<string, object> { { field, value } },
				expectedObjectCount: new InclusiveRange(0, null), dbVersion: dbVersion, db: db);
		}

		/// <summary>
		/// Gets all record of the <see cref="Type" /> specified from the database.
		/// With where field name is equal to value. This must return one or more 
		/// records.
		/// </summary>
		/// <param name="type">The object to populate from the database.</param>
		/// <param name="field">The name of the field to search by.</param>
		/// <param name="value">The value the field must equal to find record.</param>
		/// <param name="dbVersion">The version of the database from which to 
		/// retrieve the record.</param>
		/// <param name="db">The <see cref="IDatabase"/> to pass the query onto.</param>
		public static List<object> GetOneOrMoreWhereFieldIsValue(Type type, string field,
			object value, uint dbVersion, IDatabase db)
		{
			return Get(
				type, new Dictionary<string, object> { { field, value } },
				expectedObjectCount: new InclusiveRange(1, null),
				dbVersion, db);
		}

		/// <summary>
		/// Gets one <see cref="System.Type" /> record from the database with the primary
		/// key equal to the value provided in the <paramref name="primaryKey" /> parameter.
		/// </summary>
		/// <param name="type">The type of the object to retrieve.</param>
		/// <param name="primaryKey">The primary key assigned to the record requested.
		/// The record with primary key of this value that is of <paramref name="type"/> 
		/// will be returned.</param>
		/// <param name="dbVersion">The version of the database from which to 
		/// retrieve the record.</param>
		/// <param name="db">The <see cref="IDatabase"/> to pass the query onto.</param>
		public static object GetOneWherePrimaryKeyIsValue(
			Type type, int primaryKey, uint dbVersion, IDatabase db)
		{
			return Get(
				type, new Dictionary<string, object>
				{
					{ PrimaryKeyHelper.GetPrimaryKeyName(type), primaryKey }
				},
				expectedObjectCount: new InclusiveRange(1, 1), dbVersion, db)[0];
		}

		/// <summary>
		/// Requests the <see cref="IDatabase"/> return the first item if any in the database 
		/// which matches the table of the <paramref name="startingData"/> with the field that has 
		/// a <see cref="MDBFindByNameAttribute"/> equal to the value of that property on the 
		/// provided <paramref name="startingData"/>. Only the first property with a 
		/// <see cref="MDBFindByNameAttribute"/> is used for the search.
		/// </summary>
		/// <param name="startingData">The <see cref="object"/> to search the database with, 
		/// to search for a database in the database with a field of the same value.</param>
		/// <param name="dbVersion">The version of the database assigned to all 
		/// objects that can be used. The version restricts queries from returning 
		/// results for database records that are not intended it.</param>
		/// <param name="db">The <see cref="IDatabase"/> to pass the query onto.</param>
		/// <returns>The first found result if any or null if no results were found.</returns>
		public static object GetOneOrLessWhereFindByNameMatches(
			object startingData, uint dbVersion, IDatabase db)
		{
			// Only the first property with MDBFindByNameAttribute is used. A type without one
			// returns null, the same as no match.
			foreach (PropertyInfo property in startingData.GetType().GetProperties())
			{
				if (property.GetAttributeOrNull<MDBFindByNameAttribute>() != null)
				{
					// The filter uses the property name, which Get maps back from column names,
					// and up to one match is accepted.
					return Get(
						startingData.GetType(), new Dictionary<string, object>
						{
							{ property.Name, property.GetValue(startingData) }
						},
						expectedObjectCount: new InclusiveRange(0, 1), dbVersion, db).FirstOrDefault();
				}
			}
			return null;
		}

		/// <summary>
		/// Gets records of the given <see cref="Type" /> from the database, where the specified
		/// field matches the given value. This query allows the number of results to be specified for extra 
		/// checking of results.
		/// </summary>
		/// <param name="type">The object to populate from the database.</param>
		/// <param name="fieldsToValues">The field to search by and the value the field must
		/// equal to retrieve the correct record.</param>
		/// <param name="expectedObjectCount">Used to verify the operation went as expected.</param>
		/// <param name="dbVersion">The version of the database from which to 
		/// retrieve the record.</param>
		/// <param name="db">The <see cref="IDatabase"/> to pass the query onto.</param>
		private static List<object> Get(
			Type type, Dictionary<string, object> fieldsToValues, InclusiveRange expectedObjectCount, 
			uint dbVersion, IDatabase db)
		{
			return Get(QueryBuilder.GetSelectWhereQuery(type, fieldsToValues),
				type, expectedObjectCount, dbVersion, db);
		}

		/// <summary>
		/// Gets records of the given <see cref="Type" /> from the database.
		/// </summary>
		/// <param name="query">The <see cref="IDatabase"/> <see cref="string"/> representation of 
		/// the <see cref="Query"/> to query the database with.</param>
		/// <param name="type">The object to populate from the database.</param>
		/// <param name="expectedObjectCount">Used to verify the operation went as expected.</param>
		/// <param name="dbVersion">The version of the database from which to 
		/// retrieve the record.</param>
		/// <param name="db">The <see cref="IDatabase"/> to pass the query onto.</param>
		/// <returns>A <see cref="List{Object}"/> of the <see cref="object"/> records read.</returns>
		private static List<object> Get(
			string query, Type type, InclusiveRange expectedObjectCount, uint dbVersion, IDatabase db)
		{
			List<object> results;
			// A type not meant for this version returns an empty list without querying, which
			// still fails any range whose minimum is 1.
			if (type.IsObjectForDatabaseVersion(dbVersion))
			{
				var mDBData = db.Read(query);

				foreach (PropertyInfo property in type.GetProperties())
				{
					var columnAttribute = property.GetAttributeOrNull<MDBColumnNameAttribute>();
					if(columnAttribute != null)
					{
						foreach(var record in mDBData)
						{
							if (!record.ContainsKey(columnAttribute.ColumnName))
							{
								throw new System.ApplicationException($"Record was expected to contain a " +
									$"field {columnAttribute.ColumnName} but does not. " +
									$"Converting into Type: {type.Name}");
							}
							// Each column is renamed to its property name so the converter can
							// match it. A missing column throws rather than leaving the property
							// at its default.
							record.Add(property.Name, record[columnAttribute.ColumnName]);
							record.Remove(columnAttribute.ColumnName);
						}
					}
				}

				results = ObjectDictionaryConverter.ToObjects(mDBData, type);
			}
			else
			{
				results = new List<object>();
			}

			// Every read is checked against its expected count; a failure reports the type and
			// query.
			if (!expectedObjectCount.IsInRange((uint)results.Count))
			{
				throw new System.ApplicationException($"Query for objects did not return with " +
					$"expected number of objects. " +
					$"Expected object count in range {expectedObjectCount}. " +
					$"Actual count: {results.Count}. " +
					$"Type {type.Name}. " +
					$"Query \"{query}\"");
			}

			return results;
		}
	}
}
