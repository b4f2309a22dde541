/*
 * Bill list tabs; each value carries a display description, and every value except All also
 * carries a status color.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.ViewModels.Bill.List
{
	public enum BillTabType
	{
		/// <summary>
		/// Deleted (-1000) and Consignment (10001) sit outside the contiguous range of -1 to 3.
		/// </summary>
		[Description("Deleted")]
		[StatusColor("#757575")]
		Deleted = -1000,

		[Description("All")]
		All = -1,

		[Description("In Review")]
		[StatusColor("#2196F3")]
		InReview = 0,

		[Description("Open")]
		[StatusColor("#4CAF50")]
		Open = 1,

		[Description("Paid")]
		[StatusColor("#4CAF50")]
		Paid = 2,

		[Description("Proforma")]
		[StatusColor("#757575")]
		Proforma = 3,

		[Description("Consignment")]
		[StatusColor("#2196F3")]
		Consignment = 10001
	}
}
