/*
 * Fields that invoice items can be sorted by; None, the zero value, has an empty Description.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Invoice;

public enum InvoiceItemSortField
{
	[Description("")]
	None = 0,

	[Description("Class")]
	Class = 1,

	[Description("Department")]
	Department = 2,

	[Description("Category")]
	Category = 3,

	[Description("Brand")]
	Brand = 4
}
