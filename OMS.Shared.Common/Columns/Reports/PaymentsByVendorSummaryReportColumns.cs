/*
 * Holds the TableKey and two columns for a payments-by-vendor summary.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class PaymentsByVendorSummaryReportColumns
{
    public const string TableKey = nameof(PaymentsByVendorSummaryReportColumns);

    public const string Vendor = "Vendor";
    public const string TotalPayments = "Total Payments";
}
