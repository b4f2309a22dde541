/*
 * Defines the header texts of a bill upload sheet. Blank lines group them into bill header fields,
 * item line fields, expense fields, QB identifiers and error columns, and there is no TableKey.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class UploadExcelBillColumns
{
    public const string Vendor = "Vendor";
    public const string BillNumber = "Bill #";
    public const string PaymentTerm = "Payment Term";
    public const string BillDate = "Bill Date";
    public const string DueDate = "Due Date";
    /// <summary>
    /// The constant is named Warehouse, but the sheet header reads "Store".
    /// </summary>
    public const string Warehouse = "Store";

    public const string ItemName = "Item Name";
    public const string ItemQty = "Item Qty";
    public const string ItemLocation = "Item Location";
    public const string ItemCost = "Item Cost";
    public const string ItemAmount = "Item Amount";

    public const string Account = "Expense Account";
    public const string ExpenseAmount = "Expense Amount";

    public const string QbId = "QB Id";
    public const string QbSyncToken = "QB Sync Token";

    public const string Error = "Error";
    public const string ErrorReason = "Error Reason";
}
