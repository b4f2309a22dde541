/*
 * Holds an outbound invoice to sync for one channel: the header fields flattened in, plus its
 * lines and charges. It carries no InvoiceId, SortDate, TaxAmount or DiscountAmount, unlike
 * EcpOutboundInvoiceHeaderDto.
 */
namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.OutboundInvoice
{
    public class SyncOutboundInvoiceDto
    {
        /// <summary>
        /// ChannelId is non-nullable here, unlike the nullable ChannelId on the order, invoice and
        /// shipment DTOs.
        /// </summary>
        public long ChannelId { get; set; }
        public string ExternalReferenceKey { get; set; }
        public string InvoiceNumber { get; set; }
        /// <summary>
        /// InvoiceDate is nullable here, while the header DTO's InvoiceDate always holds a value.
        /// </summary>
        public DateTime? InvoiceDate { get; set; }
        public string PoNumber { get; set; }
        public DateTime? PoDate { get; set; }
        public string CreditAuthorizationNumber { get; set; }
        public string CustomerNumber { get; set; }
        public string PackingListNumber { get; set; }
        public string VendorOrderNumber { get; set; }
        /// <summary>
        /// When these three terms values are unset they are sent as 0.
        /// </summary>
        public decimal TermsDiscountPercent { get; set; }
        public int TermsDiscountDays { get; set; }
        public int TermsNetDays { get; set; }
        public DateTime? ShipDate { get; set; }
        public DateTime? RequestedShipDate { get; set; }
        public string ShipToName { get; set; }
        public string ShipToLocationCode { get; set; }
        public string ShipToAddress { get; set; }
        public string ShipToCity { get; set; }
        public string ShipToState { get; set; }
        public string ShipToZip { get; set; }
        public string ReceivingName { get; set; }
        public string ReceivingAddress { get; set; }
        public string ReceivingCity { get; set; }
        public string ReceivingState { get; set; }
        public string ReceivingZip { get; set; }
        public string CarrierName { get; set; }
        public string TrackingOrProNumber { get; set; }
        public decimal Total { get; set; }
        /// <summary>
        /// Both lists start empty, so callers can add lines and charges straight away. They become
        /// null only if they are set to null explicitly.
        /// </summary>
        public List<SyncOutboundInvoiceLineDto> Lines { get; set; } = new();
        public List<SyncOutboundInvoiceChargeDto> Charges { get; set; } = new();
    }
}
