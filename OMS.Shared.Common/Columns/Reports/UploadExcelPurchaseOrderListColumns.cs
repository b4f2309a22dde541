/*
 * Header texts for a purchase order Excel upload: order fields, item quantity, cost and amount,
 * expense account and amount, QB id and token, and errors.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class UploadExcelPurchaseOrderListColumns
    {
        public const string Vendor = "Vendor";
        public const string PurchaseOrderNumber = "PO #";
        public const string PurchaseOrderDate = "PO Date";
        public const string ExpectedDate = "Expected Date";
        /// <summary>
        /// Warehouse is displayed as Store, as in the invoice upload.
        /// </summary>
        public const string Warehouse = "Store";
        public const string PaymentTerm = "Payment Term";
        public const string ReferenceNumber = "Reference #";
        public const string ItemName = "Item Name";
        public const string ItemQty = "Item Qty";
        public const string ItemCost = "Item Cost";
        public const string ItemAmount = "Item Amount";
        public const string ExpenseAccount = "Expense Account";
        public const string ExpenseAmount = "Expense Amount";
        /// <summary>
        /// Casing here is QbId and QbSyncToken, while the invoice and payment uploads use QBId and
        /// QBSyncToken.
        /// </summary>
        public const string QbId = "QB Id";
        public const string QbSyncToken = "QB Sync Token";
        public const string Error = "Error";
        public const string ErrorReason = "Error Reason";
    }
}
