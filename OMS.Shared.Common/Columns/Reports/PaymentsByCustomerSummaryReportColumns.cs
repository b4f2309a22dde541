/*
 * Holds the TableKey and two columns for a payments-by-customer summary.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class PaymentsByCustomerSummaryReportColumns
{
    public const string TableKey = nameof(PaymentsByCustomerSummaryReportColumns);

    public const string Customer = "Customer";
    public const string TotalPayments = "Total Payments";
}
