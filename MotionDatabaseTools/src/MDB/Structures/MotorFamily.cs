/*
 * Row shape for the MotorFamily table. ID is the key and inserts write it, and IsFenlevioApproved
 * starts true.
 */
using System;
using MotionDatabaseTools.Internal.MDB.Attributes;
using MotionDatabaseTools.Internal.Utilities.Attributes;

namespace MotionDatabaseTools.Internal.MDB.Structures
{
	class MotorFamily
	{
		[MDBPrimaryKey]
		public int ID { get; set; }

		[MDBFindByName]
		public string Name { get; set; } = String.Empty;

		public bool IsFenlevioApproved { get; set; } = true;
	}
}
