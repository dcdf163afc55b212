/*
 * Builds SQL text for the row classes, naming each table after its Type.Name and turning values
 * into literals through ToValueString. Inserts bracket their column names, while WHERE, SET and
 * DELETE write them bare. A key generated by an insert can then be read with the @@IDENTITY query.
 */
using MotionDatabaseTools.Internal.Utilities;
using MotionDatabaseTools.Internal.Utilities.Attributes;
using System;
using System.Collections.Generic;

namespace MotionDatabaseTools.Internal.MDB
{
	static class QueryBuilder
	{
		public static string GetSelectQuery(Type type)
		{
			return $"SELECT * FROM {type.Name};";
		}

		public static string GetSelectWhereQuery(Type type, Dictionary<string, object> whereClauseConditions)
		{
			Dictionary<string, string> conditionStrings = ConvertObjectsToStrings(whereClauseConditions);
			// The two separators plus the outer parentheses wrap each condition, so {A: 1, Name:
			// "x"} gives WHERE (A = 1) AND (Name = 'x').
			return $"SELECT * FROM {type.Name} WHERE ({conditionStrings.ToDelimiterSeparatedString(" = ", ") AND (")});";
		}

		public static string GetDeleteWhereQuery(Type type, string columnName, object value)
		{
			return $"DELETE FROM {type.Name} WHERE ({columnName} = {ToValueString(value)});";
		}

		/// <summary>
		/// The whereClause has the same shape that PrimaryKeyHelper.GetPrimaryKeyNameAndValue
		/// returns, so it can target a row by its key.
		/// </summary>
		public static string GetUpdateQuery(Type type, Dictionary<string, object> columnToValues, KeyValuePair<string, object> whereClause)
		{
			List<string> nameValues = new List<string>();
			foreach (KeyValuePair<string, object> kvp in columnToValues)
			{
				nameValues.Add($"{kvp.Key} = {ToValueString(kvp.Value)}");
			}

			return $"UPDATE {type.Name} SET {nameValues.ToDelimeterSeparatedString(", ")} WHERE ({whereClause.Key} = {ToValueString(whereClause.Value)});";
		}

		public static string GetInsertQuery(Type type, Dictionary<string, object> namesAndValues)
		{
			(List<string> names, List<string> values) = ConvertDictionaryToLists(namesAndValues);
			return $"INSERT INTO {type.Name} ({names.ToDelimeterSeparatedString(", ")}) VALUES ({values.ToDelimeterSeparatedString(", ")});";
		}

		public static string GetLastInsertedPrimaryKeyQuery() => "SELECT @@IDENTITY;";

		public static string GetAllNonStandardMotorsQuery() =>
			"SELECT * FROM Motor WHERE NOT EXISTS (SELECT MotorToMotorFamily.MotorID FROM MotorToMotorFamily WHERE (MotorToMotorFamily.MotorID = Motor.ID AND MotorToMotorFamily.MotorFamilyID = 1));";

		/// <summary>
		/// Strings and DateTime values are single-quoted with embedded quotes doubled, so it's
		/// becomes 'it''s'. The string "?" stays bare so it remains an OleDb positional
		/// placeholder. Numbers and bools use plain ToString(). A null value is not allowed,
		/// because ToString is called on it.
		/// </summary>
		private static string ToValueString(this object thisObj)
		{
			// Ternary to determine if we need quotes around value
			return $"{ (((thisObj is string && (string)thisObj != "?") || (thisObj is DateTime)) ? $"'{thisObj.ToString().Replace("'", "''")}'" : thisObj.ToString()) }";
		}

		private static Dictionary<string, string> ConvertObjectsToStrings(Dictionary<string, object> objects)
		{
			Dictionary<string, string> convertedStrings = new Dictionary<string, string>();
			foreach (KeyValuePair<string, object> kvp in objects)
			{
				convertedStrings.Add(kvp.Key, kvp.Value.ToValueString());
			}

			return convertedStrings;
		}

		private static (List<string>, List<string>) ConvertDictionaryToLists(Dictionary<string, object> dictionary)
		{
			// Names and values are filled in the same loop, so position i in both lists refers to
			// the same column.
			var tup = (new List<string>(), new List<string>());

			foreach (KeyValuePair<string, object> kvp in dictionary)
			{
				tup.Item1.Add($"[{kvp.Key}]");
				tup.Item2.Add(kvp.Value.ToValueString());
			}

			return tup;
		}
	}
}
