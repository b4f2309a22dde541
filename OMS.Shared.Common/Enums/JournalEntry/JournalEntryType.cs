/*
 * Journal entry kinds for cost postings, numbered 0 to 6; each member carries a Name and a
 * Description with identical text, so either attribute gives the same label.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.JournalEntry
{
	public enum JournalEntryType
	{
		[Name("COGS")]
		[Description("COGS")]
		COGS = 0,
		[Name("Selling Landed Cost")]
		[Description("Selling Landed Cost")]
		SellingLandedCost = 1,
		[Name("Labor")]
		[Description("Labor")]
		Labor = 2,
		[Name("Link Expense")]
		[Description("Link Expense")]
		LinkExpense = 3,

		[Name("Landed Cost")]
		[Description("Landed Cost")]
		LandedCost = 4,
		/// <summary>
		/// The customer credit members are 5 and 6, after the plain COGS and LandedCost kinds.
		/// </summary>
		[Name("Customer Credit COGS")]
		[Description("Customer Credit COGS")]
		CustomerCreditCOGS = 5,
		[Name("Customer Credit Landed Cost")]
		[Description("Customer Credit Landed Cost")]
		CustomerCreditLandedCost = 6,
	}
}
