/*
 * Single grand total for sales transaction payments; it reads 0 when never set.
 */
namespace OMS.Models.Shared.Reports.Payment
{
    public class SalesTransactionsPaymentsReportTotalsDto
    {
        public decimal TotalPayments { get; set; }
    }
}
