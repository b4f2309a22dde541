/*
 * Holds the header texts of a customer contacts upload sheet. These cover contact details, "Copy
 * of" flags for sale orders, ship orders, invoices, statements and payment links, QB identifiers,
 * and error columns.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class UploadExcelCustomerContactsColumns
{
    public const string CustomerName = "Customer Name";
    public const string ContactName = "Contact Name";
    public const string Title = "Title";
    public const string ContactGroupName = "Contact group name";
    public const string Phone = "Phone";
    public const string Mobile = "Mobile";
    public const string Fax = "Fax";
    public const string Email = "Email";
    public const string CopySaleOrder = "Copy of Sale Order";
    public const string CopyShipOrder = "Copy of Ship Order";
    public const string CopyInvoice = "Copy of Invoice";
    public const string CopyStatements = "Copy of Statements";
    public const string CopyPaymentLinks = "Copy of Payment Links";
    public const string QBIв = "QB ID";
    /// <summary>
    /// The text "QB Sync Token" is the same as in the customer, bill and customer credit sheets.
    /// </summary>
    public const string QBSyncToken = "QB Sync Token";

    public const string Error = "Error";
    public const string ErrorReason = "Error Reason";
}
