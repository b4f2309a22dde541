/*
 * Holds the payment, sales and credit sums for the merchant online transactions report.
 */
namespace OMS.Models.Shared.Reports;

public class MerchantOnlineTransactionsReportTotals
{
	public decimal TotalPaymentsAmount { get; set; }
	
	public decimal TotalSalesAmount { get; set; }
	
	public decimal TotalCreditsAmount { get; set; }
}
