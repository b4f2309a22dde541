/*
 * Constant header texts for a two-column daily payment summary: date and total payments.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class DailyPaymentSummaryReportColumns
    {
        public const string TableKey = "DailyPaymentSummaryReportColumns";
        public const string Date = "Date";
        public const string TotalPayments = "Total Payments";
    }
}
