/*
 * Header texts for an invoice Excel upload: customer, invoice number and date, store, item lines,
 * open balance, QB id and sync token, plus error columns.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class UploadExcelInvoiceColumns
    {
        public const string Customer = "Customer";
        public const string InvoiceNumber = "Invoice #";
        public const string InvoiceDate = "Invoice Date";
        /// <summary>
        /// The Warehouse constant is displayed as Store.
        /// </summary>
        public const string Warehouse = "Store";
        public const string ItemName = "Item Name";
        public const string ItemQty = "Item Qty";
        public const string ItemPrice = "Item Price";
        public const string OpenBalance = "Open Balance";
        public const string QBId = "QB Id";
        public const string QBSyncToken = "QB Sync Token";
        public const string Error = "Error";       
        public const string ErrorReason = "Error Reason";
    }
}
