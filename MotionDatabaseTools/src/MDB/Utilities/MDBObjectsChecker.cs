/*
 * Reflection checks that decide whether a class or property belongs to a given database version,
 * and whether a property is left out of inserts.
 */
using MotionDatabaseTools.Internal.Utilities;
using MotionDatabaseTools.Internal.Utilities.Attributes;
using System.Data.OleDb;
using System.Reflection;
using MotionDatabaseTools.Internal.MDB.Attributes;

namespace MotionDatabaseTools.Internal.MDB.Utilities
{
	static class MDBObjectsChecker
	{
		/// <summary>
		/// No VersionRange means false, so unmarked properties apply to all versions.
		/// </summary>
		public static bool IsPropertyNotForDatabaseVersion(this ICustomAttributeProvider attributeProvider, uint dbVersion)
		{
			var attribute = AttributeHelpers.GetAttributeOrNull<VersionRangeAttribute>(attributeProvider);
			return attribute != null && !attribute.IsVersionInRange(dbVersion);
		}

		/// <summary>
		/// Mirror of the property check: no VersionRange means true.
		/// </summary>
		public static bool IsObjectForDatabaseVersion(this ICustomAttributeProvider attributeProvider, uint dbVersion)
		{
			var attribute = AttributeHelpers.GetAttributeOrNull<VersionRangeAttribute>(attributeProvider);
			return attribute == null || attribute.IsVersionInRange(dbVersion);
		}

		public static bool IsPropertySkipped(this ICustomAttributeProvider attributeProvider) => AttributeHelpers.GetAttributeOrNull<MDBSkipValueOnInsertAttribute>(attributeProvider) != null;
	}
}
