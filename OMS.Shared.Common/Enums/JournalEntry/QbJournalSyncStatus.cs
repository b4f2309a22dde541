/*
 * Lists journal sync states, each with display text; the first six also carry a hex StatusColor.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.JournalEntry
{
	/// <summary>
	/// Orphan is pinned to 4, leaving 3 unused; RemoveFromQb follows as 5 and NeedsResync as 6.
	/// </summary>
	public enum QbJournalSyncStatus
	{
		[StatusColor("#4CAF50")]
		[Description("Synced")]
		Synced,
		[StatusColor("#2196F3")]
		[Description("Pending")]
		Pending,
		[StatusColor("#F44336")]
		[Description("Failed")]
		Failed,
		[StatusColor("#9C27B0")]
		[Description("Orphan")]
		Orphan = 4,
		[StatusColor("#F57C00")]
		[Description("Remove From QB")]
		RemoveFromQb,
		[StatusColor("#EF9721")]
		[Description("Needs Resync")]
		NeedsResync,

		/// <summary>
		/// InSync through DeletedFromOms take explicit values 7 to 11 and have no StatusColor, so a
		/// colour lookup on them finds no attribute.
		/// </summary>
		[Description("In Sync")]
		InSync = 7,
		[Description("Not In Sync")]
		NotInSync = 8,
		[Description("Re Sync")]
		ReSync = 9,
		[Description("Re Sync Deleted")]
		ReSyncDeleted = 10,
		[Description("Deleted From Oms")]
		DeletedFromOms = 11
	}
}
