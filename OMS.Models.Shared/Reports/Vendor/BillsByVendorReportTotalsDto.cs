/*
 * Bills by vendor report totals: bills, credits and their overall total.
 */
namespace OMS.Models.Shared.Reports.Vendor;

public class BillsByVendorReportTotalsDto
{
    public decimal TotalBills { get; set; }
    public decimal TotalCredits { get; set; }
    public decimal Total { get; set; }
}
