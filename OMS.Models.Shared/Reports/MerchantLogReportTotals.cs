/*
 * Carries the single decimal total for a merchant log report.
 */
namespace OMS.Models.Shared.Reports;

public class MerchantLogReportTotals
{
	public decimal TotalAmount { get; set; }
}
