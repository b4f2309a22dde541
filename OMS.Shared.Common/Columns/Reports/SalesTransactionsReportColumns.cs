/*
 * Defines the column labels of a sales transactions report as constants, with TableKey holding the
 * class name. Blank lines split the list into order fields, amount and balance fields, and payment
 * method and location fields.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class SalesTransactionsReportColumns
{
    public const string TableKey = "SalesTransactionsReportColumns";

    public const string Customer = "Customer";
    public const string CustomerType = "Customer Type";
    public const string OrderDate = "Order Date";
    /// <summary>
    /// The text is "Order #", which is shorter than the "Order Number" used by the detail reports.
    /// </summary>
    public const string OrderNumber = "Order #";
    public const string TotalSales = "Total Sales";
    public const string TotalReturn = "Total Return";
    public const string AppliedOnAccount = "Applied on Account";
    public const string Discount = "Discount";
    public const string TotalTax = "Total Tax";
    public const string PaymentType = "Payment Type";

    public const string Amount = "Amount";
    public const string Payments = "Payments";
    public const string OpenBalance = "Open Balance";
    public const string UsedFromAccount = "Used From Account";

    public const string Cash = "Cash";
    public const string CreditCardNumber = "Credit Card #";
    public const string ChecksNumber = "Checks #";
    public const string GiftCardNumber = "Gift Card #";
    public const string VoucherNumber = "Voucher #";
    public const string Store = "Store";
    /// <summary>
    /// The constant is named User, but its text is "Register".
    /// </summary>
    public const string User = "Register";
}
