/*
 * Invoice kinds and states, each with a Description; only Draft, InReview, Open and Archived also
 * carry a StatusColor.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.Invoice;

public enum InvoiceType
{
	/// <summary>
	/// All is -1, below every other member, so it never equals a real type. Draft is 0 and is
	/// therefore the default value, and it is displayed as "Proforma".
	/// </summary>
	[Description("All")]
	All = -1,

	[Description("Proforma")]
	[StatusColor("#757575")]
	Draft = 0,

	[Description("In Review")]
	[StatusColor("#2196F3")]
	InReview = 1,

	[Description("Open")]
	[StatusColor("#4CAF50")]
	Open = 2,

	[Description("Archived")]
	[StatusColor("#F57C00")]
	Archived = 3,

	[Description("Paid")]
	Paid = 4,

	[Description("Closed")]
	Closed = 5,
	[Description("Voided")]
	Voided = 6,
	[Description("Estimate")]
	Estimate = 7,
	[Description("Invoice")]
	Invoice = 8,
	[Description("Work Order")]
	WorkOrder = 9,
	[Description("Return")]
	Return = 10,
	[Description("Proposal")]
	Proposal = 11,
	[Description("Completed")]
	Completed = 12,
	[Description("Credit")]
	Credit = 13,
	[Description("Commited")]
	Commited = 14,
	[Description("POS Sale")]
	POSSale = 15,
	[Description("Credit Memo")]
	CreditMemo = 17,
	[Description("Online Invoice")]
	OnlineInvoice = 18,
}
