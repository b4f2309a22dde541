/*
 * One item's approved customer rate, keyed by its quote request item and optional sale order item.
 */
namespace OMS.Quoting.Models.CustomerPrice
{
    public class ApproveCustomerPriceItemSaveModel
    {
        public long QuoteRequestItemId { get; set; }

        public long? SaleOrderItemId { get; set; }

        public decimal CustomerRate { get; set; }
    }
}
