/*
 * Per-customer counts of documents by kind, plus totals in CustomerTransactionBalancesDto.
 * OpenCount is stored on its own, and nothing works it out from the other counts.
 */
namespace OMS.Models.Shared.Customer
{
    public class CustomerTransactionCounters
    {
        public long OpenCount { get; set; }
        public long QuoteCount { get; set; }
        public long SaleOrderCount { get; set; }
        public long InvoiceCount { get; set; }
        public long PaymentCount { get; set; }
        public long CreditCount { get; set; }
        public CustomerTransactionBalancesDto Balances { get; set; }
    }

    public class CustomerTransactionBalancesDto
    {
        public decimal Total { get; set; }
        public decimal OpenBalance { get; set; }
    }
}
