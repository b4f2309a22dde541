/*
 * Header texts for a vendor balance summary report: vendor and open balance.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class VendorBalanceSummaryReportColumns
    {
        public const string TableKey = "VendorBalanceSummaryReportColumns";
        public const string Vendor = "Vendor";
        public const string OpenBalance = "Open Balance";
    }
}
