/*
 * Result of a customer price approval, with optional sale order and draft identifiers.
 */
namespace OMS.Quoting.Models.CustomerPrice
{
    public class ApproveCustomerPriceResult
    {
        public long? SaleOrderId { get; set; }

        public long? UniquePoDraftId { get; set; }

        public string SaleOrderNumber { get; set; }

        public long TenderOrderId { get; set; }
    }
}
