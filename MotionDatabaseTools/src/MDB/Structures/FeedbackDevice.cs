using System;
using MotionDatabaseTools.Internal.MDB.Attributes;
using MotionDatabaseTools.Internal.Utilities.Attributes;

namespace MotionDatabaseTools.Internal.MDB.Structures
{
	class FeedbackDevice
	{
		[MDBPrimaryKey]
		[MDBSkipValueOnInsert]
		[ConverterSkipProperty]
		public int ID { get; set; }

		public int FeedbackTypeID { get; set; }

		public int SingleTurnResolution { get; set; }

		public int MultiTurnResolution { get; set; }

		public double DeviceLength { get; set; }

		public short DataLength { get; set; }

		public short LDTType { get; set; }

		public short LDTRecirculations { get; set; }

		[MDBFindByName]
		public string Name { get; set; } = String.Empty;

		// Versioning: Working with versions >= 12 which added more Safety related fields
		[VersionRange(12, uint.MaxValue)]
		public short SILRating { get; set; }

		[VersionRange(12, uint.MaxValue)]
		[ConverterPropertyNameTarget("SafetySingleTurnRes")]
		public int SafetySingleTurnResolution { get; set; }

		/// <summary>
		/// Runs only for databases up to version 11. Two named devices get fixed values, and every
		/// other device gets the single-turn resolution, with SILRating left at 0.
		/// </summary>
		[VersionRange(0, 11)]
		public void ConversionCodeForSafety()
		{
			// When importing an old database, the safety related fields will not exist, so initialize them
			if (Name == "Stegmann EKM SIL2")
			{
				SILRating = 2;
				SafetySingleTurnResolution = 512;
				return;
			}

			if (Name == "Stegmann EFM_23_SIL2")
			{
				SILRating = 2;
				SafetySingleTurnResolution = 4096;
				return;
			}

			// By default, just assume that safety resolution is the same as the single turn resolution
			SafetySingleTurnResolution = SingleTurnResolution;
		}
	}
}
