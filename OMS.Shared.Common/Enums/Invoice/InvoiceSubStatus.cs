/*
 * Secondary status of an invoice. None and Consignment share the grey #757575, AdvanceBilling is
 * purple #9C27B0, and the last two members carry no color.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.Invoice;

public enum InvoiceSubStatus
{
	[Description("")]
	[StatusColor("#757575")]
	None = 0,

	[Description("Consignment")]
	[StatusColor("#757575")]
	Consignment = 1,

	[Description("Advance Billing")]
	[StatusColor("#9C27B0")]
	AdvanceBilling = 2,

	[Description("Bill Order")]
	BillOrder = 3,
	[Description("Invoice")]
	Invoice = 4,
}
