/*
 * Holds the column-name strings and TableKey for a payments summary report.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class PaymentsSummaryReportColumns
{
    public const string TableKey = nameof(PaymentsSummaryReportColumns);

    public const string PaymentDate = "Payment Date";
    public const string PaymentNumber = "Payment Number";
    /// <summary>
    /// TotalPaymentAmount's text is just "Payment Amount".
    /// </summary>
    public const string TotalPaymentAmount = "Payment Amount";
    public const string Customer = "Customer";
    public const string Applied = "Applied";
    public const string PaymentType = "Payment Type";
    public const string CardType = "Card Type";
    /// <summary>
    /// Same member name as in the customer detail report, but the text here is "Number of Payment".
    /// </summary>
    public const string NumberOfPayment = "Number of Payment";
    public const string AuthNumber = "Authorization #";
    public const string Status = "Status";
    public const string Merchant = "Merchant";
    public const string CreatedFrom = "Created From";
    public const string Charge = "Charge";
    public const string User = "User";
    public const string Store = "Store";
}
