/*
 * Filter for customer prices of one item within a quote request, optionally narrowed to a sale
 * order item.
 */
namespace OMS.Quoting.Models.CustomerPrice
{
    public class CustomerPriceItemFilterModel
    {
        public long ItemId { get; set; }

        public long QuoteRequestId { get; set; }

        public long? SaleOrderItemId { get; set; }
    }
}
