/*
 * Landed cost journal sync statuses, each with a Description and a StatusColor hex color; several
 * share a color, such as Pending and Remove, so color alone does not identify a status.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.JournalEntry
{
	public enum LandedCostJournalStatus
	{
		[StatusColor("#4CAF50")]
		[Description("Synced")]
		Synced,
		[StatusColor("#F57C00")]
		[Description("Mismatch")]
		Mismatch,
		[StatusColor("#2196F3")]
		[Description("Pending")]
		Pending,
		[StatusColor("#F44336")]
		[Description("Missing")]
		Missing,
		[StatusColor("#9C27B0")]
		[Description("Orphan")]
		Orphan,
		[StatusColor("#2196F3")]
		[Description("Remove")]
		Remove,
		[StatusColor("#9C27B0")]
		[Description("Does Not Belong")]
		DoesNotBelong,

		/// <summary>
		/// Jumps to 8 after DoesNotBelong, which is implicitly 6, leaving 7 unassigned.
		/// </summary>
		[StatusColor("#757575")]
		[Description("Not Syncable")]
		NotSyncable = 8,
		[StatusColor("#F44336")]
		[Description("Deleted")]
		Deleted = 9
	}
}
