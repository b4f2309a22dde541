/*
 * Constant header texts for a two-column daily sales summary: date and total sales.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class DailySalesSummaryReportColumns
    {
        public const string TableKey = "DailySalesSummaryReportColumns";
        public const string Date = "Date";
        public const string TotalSales = "Total Sales";
    }
}
