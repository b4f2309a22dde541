/*
 * Holds the column-name strings and TableKey for a merchant online transactions report. The
 * columns cover payment, deposit, card and batch details.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class MerchantOnlineTransactionsReportColumns
{
    public const string TableKey = nameof(MerchantOnlineTransactionsReportColumns);

    public const string CustomerName = "Customer Name";
    public const string PaymentNumber = "Payment #";
    /// <summary>
    /// OrderNumber ("Order #") and MerchantOrderNumber ("Merchant Order #") are separate columns.
    /// </summary>
    public const string OrderNumber = "Order #";
    public const string AppliedTo = "Applied To";
    public const string DepositStatus = "Deposit Status";
    public const string PaymentDate = "Payment Date";
    public const string PaymentAmount = "Payment Amount";
    /// <summary>
    /// "Command" and "Type" are two separate columns.
    /// </summary>
    public const string Command = "Command";
    public const string Type = "Type";
    public const string CreateDate = "Create Date";
    public const string AuthCode = "Auth Code";
    /// <summary>
    /// Here ReferenceNumber is spelled out as "Reference Number", not "Reference #".
    /// </summary>
    public const string ReferenceNumber = "Reference Number";
    public const string MerchantOrderNumber = "Merchant Order #";
    public const string NameOnCard = "Name on Card";
    public const string CardType = "Card Type";
    public const string MaskedCreditCardNumber = "Masked Credit Card #";
    public const string Batch = "Batch #";
    public const string SoftwareName = "Software Name";
}
