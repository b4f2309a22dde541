/*
 * Sold by vendor report totals: sales, discount and overall amount.
 */
namespace OMS.Models.Shared.Reports.Vendor;

public class SoldByVendorReportTotalsDto
{
    public decimal TotalSales { get; set; }
    public decimal TotalDiscount { get; set; }
    public decimal TotalAmount { get; set; }
}
