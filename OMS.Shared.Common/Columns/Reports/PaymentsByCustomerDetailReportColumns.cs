/*
 * Holds the column-name strings and TableKey for a payments-by-customer detail report. The columns
 * cover payment, order, proforma, card, merchant and register details.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class PaymentsByCustomerDetailReportColumns
{
    public const string TableKey = nameof(PaymentsByCustomerDetailReportColumns);

    public const string PaymentDate = "Payment Date";
    public const string PaymentNumber = "Payment Number";
    public const string AmountApplied = "Amount Applied";
    public const string TotalPaymentAmount = "Total Payment Amount";
    /// <summary>
    /// The member is PaymentWithoutTaxAmount, but its text is "Payment Without Tax". Tax below is
    /// its own column.
    /// </summary>
    public const string PaymentWithoutTaxAmount = "Payment Without Tax";
    public const string Tax = "Tax";
    public const string OrderNumber = "Order #";
    public const string OrderDate = "Order Date";
    /// <summary>
    /// ProformaAmount and ProformaPayment are separate from OrderAmount.
    /// </summary>
    public const string ProformaAmount = "Proforma Amount";
    public const string ProformaPayment = "Proforma Payment";
    public const string OrderAmount = "Order Amount";
    public const string Customer = "Customer";
    public const string SalesRep = "Sales Rep";
    public const string PaymentType = "Payment Type";
    public const string CardType = "Card Type";
    /// <summary>
    /// NumberOfPayment reads "Card Payment Number" here. PaymentsSummaryReportColumns gives the
    /// same member name the text "Number of Payment".
    /// </summary>
    public const string NumberOfPayment = "Card Payment Number";
    public const string NameOfCard = "Name of Card";
    public const string AuthNumber = "Authorization #";
    public const string Status = "Status";
    public const string Merchant = "Merchant";
    public const string CreatedFrom = "Created From";
    public const string Charge = "Charge";
    public const string UserRegister = "User Register";
    public const string RegisterStatus = "Register Status";
    public const string Store = "Store";
}
