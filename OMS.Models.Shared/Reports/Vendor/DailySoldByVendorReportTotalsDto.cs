/*
 * Totals for the daily sold by vendor report: sales, returns, discount and the overall amount.
 */
namespace OMS.Models.Shared.Reports.Vendor;

public class DailySoldByVendorReportTotalsDto
{
    public decimal TotalSalesAmount { get; set; }
    public decimal TotalReturnAmount { get; set; }
    public decimal TotalDiscount { get; set; }
    public decimal TotalAmount { get; set; }
}
