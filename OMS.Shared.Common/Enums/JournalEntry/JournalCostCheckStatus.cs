/*
 * Results of a journal cost check, each with Description text, and most with a StatusColor hex
 * color; the first seven members take implicit values 0 to 6.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.JournalEntry
{
	public enum JournalCostCheckStatus
	{
		[StatusColor("#4CAF50")]
		[Description("OK")]
		OK,
		[StatusColor("#F57C00")]
		[Description("Mismatch")]
		Mismatch,
		[StatusColor("#F44336")]
		[Description("Missing")]
		Missing,
		[StatusColor("#9C27B0")]
		[Description("Orphan")]
		Orphan,
		[StatusColor("#757575")]
		[Description("Pre-Start Date")]
		PreStartDate,
		[StatusColor("#2196F3")]
		[Description("Remove")]
		Remove,
		[StatusColor("#EF9721")]
		[Description("Dedup")]
		Dedup,

		/// <summary>
		/// Explicit 7 continues right after Dedup, which is implicitly 6; unlike the members above,
		/// this and NoJournalEntry carry no StatusColor.
		/// </summary>
		[Description("Expense Amount Mismatch")]
		ExpenseAmountMismatch = 7,
		[Description("No Journal Entry")]
		NoJournalEntry = 8,
	}
}
