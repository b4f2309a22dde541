/*
 * Holds the TableKey and three columns for a payments-by-rep summary.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class PaymentsByRepSummaryReportColumns
{
    public const string TableKey = nameof(PaymentsByRepSummaryReportColumns);

    public const string Rep = "Rep";
    public const string Customer = "Customer";
    public const string Amount = "Amount";
}
