/*
 * Holds one outbound invoice line for a sync. It has the same fields as EcpOutboundInvoiceLineDto
 * except InvoiceId, because it sits inside SyncOutboundInvoiceDto.Lines.
 */
namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.OutboundInvoice
{
    public class SyncOutboundInvoiceLineDto
    {
        /// <summary>
        /// LineNumber is an int that defaults to 0, so lines that are never numbered all share 0.
        /// </summary>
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
        /// The alternate pricing price and quantity are optional, and the unit stays null unless it
        /// is set.
        /// </summary>
        public decimal? AltPricingUnitPrice { get; set; }
        public decimal? AltPricingQuantity { get; set; }
        public string AltPricingUnitOfMeasure { get; set; }
    }
}
