/*
 * Constant header texts for the bills-by-vendor summary: vendor, bill and credit totals, and a
 * Total column.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class BillsByVendorSummaryReportColumns
    {
        public const string TableKey = "BillsByVendorSummaryReportColumns";
        public const string Vendor = "Vendor";
        public const string TotalBills = "Total Bills";
        public const string TotalCredits = "Total Credits";
        public const string Total = "Total";
    }
}
