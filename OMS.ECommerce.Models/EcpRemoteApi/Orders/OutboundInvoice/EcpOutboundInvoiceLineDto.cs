/*
 * Holds one line of an outbound EDI invoice, tied to its header by InvoiceId and ordered by
 * LineNumber. It carries the item identifiers, quantity, unit of measure, price, job references
 * and optional alternate pricing.
 */
namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.OutboundInvoice
{
    public class EcpOutboundInvoiceLineDto
    {
        /// <summary>
        /// InvoiceId matches EcpOutboundInvoiceHeaderDto.InvoiceId and is the only link between a
        /// line and its header.
        /// </summary>
        public long InvoiceId { get; set; }
        public int LineNumber { get; set; }
        public string Sku { get; set; }
        public string ManufacturerPartNumber { get; set; }
        public string Upc { get; set; }
        public string UpcQualifier { get; set; }
        public string Description { get; set; }
        public decimal Quantity { get; set; }
        public string UnitOfMeasure { get; set; }
        public decimal UnitPrice { get; set; }
        public string JobNumber { get; set; }
        public string JobDescription { get; set; }
        /// <summary>
        /// The three alternate pricing fields are all optional, since the two decimals are nullable
        /// and the unit is a string.
        /// </summary>
        public decimal? AltPricingUnitPrice { get; set; }
        public decimal? AltPricingQuantity { get; set; }
        public string AltPricingUnitOfMeasure { get; set; }
    }
}
