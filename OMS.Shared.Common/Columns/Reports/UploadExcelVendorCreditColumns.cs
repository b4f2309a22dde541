/*
 * Header texts for a vendor credit Excel upload: vendor, reference and credit numbers, return
 * date, store, item lines with location, cost and amount, expense account and amount, QB id and
 * token, and errors.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class UploadExcelVendorCreditColumns
    {
        public const string Vendor = "Vendor";
        public const string ReferenceNumber = "Reference #";
        public const string CreditNumber = "Credit #";
        public const string ReturnDate = "Return Date";
        public const string Warehouse = "Store";
        public const string ItemName = "Item Name";
        public const string ItemQty = "Item Qty";
        public const string ItemLocation = "Item Location";
        public const string ItemCost = "Item Cost";
        public const string ItemAmount = "Item Amount";
        /// <summary>
        /// The Account constant is shown as Expense Account.
        /// </summary>
        public const string Account = "Expense Account";
        public const string ExpenseAmount = "Expense Amount";
        public const string QbId = "QB Id";
        public const string QbSyncToken = "QB Sync Token";
        public const string Error = "Error";
        public const string ErrorReason = "Error Reason";
    }
}
