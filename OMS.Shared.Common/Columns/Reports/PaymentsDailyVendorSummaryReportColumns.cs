/*
 * Holds the TableKey and two columns for a daily vendor payments summary.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class PaymentsDailyVendorSummaryReportColumns
{
    public const string TableKey = nameof(PaymentsDailyVendorSummaryReportColumns);

    public const string Date = "Date";
    public const string TotalPayments = "Total Payments";
}
