/*
 * One row of the customer and sales rep payment summary. It holds optional customer and rep ids,
 * their names, and a non-nullable amount.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Reports.Payment
{
    public class CustomerSalesRepSummaryPaymentsListItemDto : BaseDto
    {
        public long? CustomerId { get; set; }
        public long? SalesRepId { get; set; }
        public string CustomerName { get; set; }
        public string SalesRepName { get; set; }
        public decimal Amount { get; set; }
    }
}
