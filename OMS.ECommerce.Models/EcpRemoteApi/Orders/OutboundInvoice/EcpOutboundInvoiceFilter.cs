/*
 * Adds two cursor values to the base filter. Their types match SortDate and InvoiceId on
 * EcpOutboundInvoiceHeaderDto, and both may be null.
 */
namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.OutboundInvoice
{
    public class EcpOutboundInvoiceFilter: EcpBaseFilter
    {
        public DateTime? AfterSortDate { get; set; }
        public long? AfterInvoiceId { get; set; }
    }
}
