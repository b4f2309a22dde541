/*
 * Result of approving a quote: the tender order id, any purchase order ids and an optional sale
 * order id.
 */
namespace OMS.Quoting.Models.ApproveQuote
{
    public class ApproveQuoteResultDto
    {
        public long TenderOrderId { get; set; }

        public long[] PurchaseOrderId { get; set; }

        public long? SaleOrderId { get; set; }
    }
}
