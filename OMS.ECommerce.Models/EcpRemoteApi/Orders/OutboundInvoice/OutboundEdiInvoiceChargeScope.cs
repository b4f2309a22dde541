/*
 * Whether an outbound EDI invoice charge applies to the header or a line.
 */
namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.OutboundInvoice
{
	public enum OutboundEdiInvoiceChargeScope
	{
		Header = 0,
		Line = 1,
	}
}
