/*
 * The result of approving customer prices: the quote request, an optional sale order with its
 * number, and an optional PO draft.
 */
namespace OMS.Quoting.Models.CustomerPrice
{
    public class ApproveCustomerPriceResultModel
    {
        public long? SaleOrderId { get; set; }

        public string SaleOrderNumber { get; set; }

        public long QuoteRequestId { get; set; }

        public long? UniquePoDraftId { get; set; }
    }
}
