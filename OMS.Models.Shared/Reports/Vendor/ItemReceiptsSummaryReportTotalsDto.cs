/*
 * Item receipts summary totals: receipts, credits and the overall total.
 */
namespace OMS.Models.Shared.Reports.Vendor;

public class ItemReceiptsSummaryReportTotalsDto
{
    public decimal TotalReceipts { get; set; }
    public decimal TotalCredits { get; set; }
    public decimal Total { get; set; }
}
