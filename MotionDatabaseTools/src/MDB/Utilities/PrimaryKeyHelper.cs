/*
 * Finds the property marked MDBPrimaryKey by reflection and reads or writes its value. The name it
 * reports is the C# property name, not any MDBColumnName.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Reflection;
using MotionDatabaseTools.Internal.MDB.Attributes;
using MotionDatabaseTools.Internal.Utilities;

namespace MotionDatabaseTools.Internal.MDB.Utilities
{
	static class PrimaryKeyHelper
	{
		public static string GetPrimaryKeyName(Type type)
		{
			return GetPrimaryKeyProperty(type).Name;
		}

		public static KeyValuePair<string, object> GetPrimaryKeyNameAndValue(object obj)
		{
			// A null obj throws at GetType. The value comes back boxed, so an int key 7 returns as
			// object 7.
			PropertyInfo propertyInfo = GetPrimaryKeyProperty(obj.GetType());
			return new KeyValuePair<string, object>(propertyInfo.Name, propertyInfo.GetValue(obj));
		}

		/// <param name="obj"> Target object to set primary key on</param>
		/// <param name="val"> Value to set primary key to</param>
		/// <returns> Return the `obj` passed in</returns>
		public static object SetPrimaryKeyValue(object obj, object val)
		{
			// PropertyInfo.SetValue does not convert, so val must already have the key's type,
			// such as int for Motor.ID.
			PropertyInfo propertyInfo = GetPrimaryKeyProperty(obj.GetType());
			propertyInfo.SetValue(obj, val);
			return obj;
		}

		private static PropertyInfo GetPrimaryKeyProperty(Type type)
		{
			// Only public properties, and only attributes declared directly on them, are checked;
			// the first match wins.
			foreach (PropertyInfo propertyInfo in type.GetProperties())
			{
				foreach (Attribute attr in propertyInfo.GetCustomAttributes(false))
					if (attr is MDBPrimaryKeyAttribute)
						return propertyInfo;
			}

			throw new ApplicationException($"Failed to find primary key for type \"{type.Name}\". Type is missing MDBPrimaryKeyAttribute attribute on property.");
		}
	}
}
