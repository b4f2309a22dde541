/*
 * Gives the header texts of a customer credit upload sheet. These cover credit header fields, one
 * item line's name, quantity, location and price, QB identifiers, and error columns.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class UploadExcelCustomerCreditColumns
{
    public const string Customer = "Customer";
    public const string CreditNumber = "Credit #";
    public const string ReturnDate = "Return Date";
    public const string Store = "Store";
    public const string SalesRep = "Sales Rep";
    public const string ItemName = "Item Name";
    public const string ReturnQty = "Return Qty";
    public const string ItemLocation = "Item Location";
    public const string ItemPrice = "Item Price";
    /// <summary>
    /// QBId uses upper-case QB while the bill sheet names its constant QbId, but the texts are
    /// equal.
    /// </summary>
    public const string QBId = "QB Id";
    public const string QBSyncToken = "QB Sync Token";

    public const string Error = "Error";
    public const string ErrorReason = "Error Reason";
}
