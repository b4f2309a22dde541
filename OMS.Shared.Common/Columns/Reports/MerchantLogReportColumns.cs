/*
 * Holds the column-name strings and TableKey for a merchant log report. The columns cover payment,
 * card and status details.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class MerchantLogReportColumns
{
    public const string TableKey = nameof(MerchantLogReportColumns);

    public const string CustomerName = "Customer Name";
    public const string PaymentNumber = "Payment #";
    public const string CreateDate = "Create Date";
    public const string AuthCode = "Auth Code";
    public const string MerchantTransaction = "Merchant Transaction";
    public const string Type = "Type";
    public const string Amount = "Amount";
    public const string Memo = "Memo";
    /// <summary>
    /// "Source SO#" has no space before "#", unlike "Payment #" above.
    /// </summary>
    public const string SourceSaleOrderNumber = "Source SO#";
    /// <summary>
    /// The text includes the word "link": "View Details link".
    /// </summary>
    public const string ViewDetails = "View Details link";
    /// <summary>
    /// MerchantPaymentStatus reads "Merchant Status", and MerchantPaymentType reads "Payment Type".
    /// </summary>
    public const string MerchantPaymentStatus = "Merchant Status";
    public const string MerchantPaymentType = "Payment Type";
    public const string Store = "Store";
    public const string NameOnCard = "Name on Card";
    public const string MaskedCreditCardNumber = "Masked Credit Card #";
    public const string CardType = "Card Type";
}
