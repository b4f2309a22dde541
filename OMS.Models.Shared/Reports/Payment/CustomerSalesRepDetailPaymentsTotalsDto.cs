/*
 * Holds the single total amount for the customer and sales-rep payment detail report.
 */
namespace OMS.Models.Shared.Reports.Payment
{
    public class CustomerSalesRepDetailPaymentsTotalsDto
    {
        public decimal TotalAmount { get; set; }
    }
}
