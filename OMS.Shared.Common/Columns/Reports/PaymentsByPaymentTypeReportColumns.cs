/*
 * Holds the TableKey and two columns for a payments-by-payment-type report.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class PaymentsByPaymentTypeReportColumns
{
    public const string TableKey = nameof(PaymentsByPaymentTypeReportColumns);

    public const string PaymentType = "Payment Type";
    public const string Amount = "Amount";
}
