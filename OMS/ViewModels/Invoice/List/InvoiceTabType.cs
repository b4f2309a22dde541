/*
 * Invoice list tabs with display descriptions; Draft and Overdue carry no status color.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.ViewModels.Invoice.List
{
	public enum InvoiceTabType
	{
		/// <summary>
		/// Draft displays as "Proforma", and no member uses the value 2.
		/// </summary>
		[Description("Proforma")]
		Draft = -2,

		[Description("All")]
		[StatusColor("#2196F3")]
		All = -1,

		[Description("In Review")]
		[StatusColor("#2196F3")]
		InReview = 0,

		[Description("Open")]
		[StatusColor("#4CAF50")]
		Open = 1,

		[Description("Archived")]
		[StatusColor("#F57C00")]
		Archived = 3,

		[Description("Consignments")]
		[StatusColor("#9C27B0")]
		Consignments = 4,

		[Description("Overdue")]
		Overdue = 5,
	}
}
