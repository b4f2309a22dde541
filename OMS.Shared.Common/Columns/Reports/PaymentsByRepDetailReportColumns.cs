/*
 * Holds the column-name strings and TableKey for a payments-by-rep detail report.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class PaymentsByRepDetailReportColumns
{
    public const string TableKey = nameof(PaymentsByRepDetailReportColumns);

    public const string Date = "Date";
    public const string PaymentNumber = "Payment Number";
    public const string Amount = "Amount";
    public const string Customer = "Customer";
    /// <summary>
    /// The label is the short "Rep", not "Sales Rep".
    /// </summary>
    public const string Rep = "Rep";
    public const string Store = "Store";
    public const string CreatedFrom = "Created From";
}
