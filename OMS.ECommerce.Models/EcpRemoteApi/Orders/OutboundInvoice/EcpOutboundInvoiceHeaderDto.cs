/*
 * Holds the header of an outbound EDI invoice: identifiers, PO and vendor references, payment
 * terms, ship-to and receiving addresses, carrier and tracking details, and the totals.
 * EcpOutboundInvoiceLineDto rows point back to it through InvoiceId.
 */
namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.OutboundInvoice
{
    public class EcpOutboundInvoiceHeaderDto
    {
        public long InvoiceId { get; set; }
        /// <summary>
        /// SortDate sits next to InvoiceId so that the pair can serve as the AfterSortDate and
        /// AfterInvoiceId values of EcpOutboundInvoiceFilter.
        /// </summary>
        public DateTime SortDate { get; set; }
        public string ExternalReferenceKey { get; set; }
        public string InvoiceNumber { get; set; }
        public DateTime InvoiceDate { get; set; }
        public string PoNumber { get; set; }
        public DateTime? PoDate { get; set; }
        public string VendorOrderNumber { get; set; }
        public DateTime? RequestedShipDate { get; set; }
        public string CreditAuthorizationNumber { get; set; }
        public string CustomerNumber { get; set; }
        public string PackingListNumber { get; set; }
        /// <summary>
        /// The three terms values are non-nullable, so missing terms read as a 0 percent discount,
        /// 0 discount days and 0 net days.
        /// </summary>
        public decimal TermsDiscountPercent { get; set; }
        public int TermsDiscountDays { get; set; }
        public int TermsNetDays { get; set; }
        public DateTime? ShipDate { get; set; }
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
        /// <summary>
        /// DiscountAmount is the only nullable total. Total and TaxAmount default to 0 when they
        /// are not supplied.
        /// </summary>
        public decimal Total { get; set; }
        public decimal? DiscountAmount { get; set; }
        public decimal TaxAmount { get; set; }
    }
}
