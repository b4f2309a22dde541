/*
 * Single grand total for the customer and sales rep payment summary; it reads 0 when never set.
 */
namespace OMS.Models.Shared.Reports.Payment
{
    public class CustomerSalesRepSummaryPaymentsTotalDto
    {
        public decimal TotalAmount { get; set; }
    }
}
