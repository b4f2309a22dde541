/*
 * Header texts for a sales order Excel upload: order fields, sales rep, ship-to address and phone,
 * item lines with price and tax code, expense lines, QB id and token, and error columns.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class UploadExcelSaleOrderColumns
    {
        public const string Customer = "Customer";
        public const string SONumber = "SO #";
        public const string SODate = "SO Date";
        public const string Store = "Store";
        public const string PaymentTerms = "Payment Terms";
        public const string SalesRep = "Sales Rep";
        /// <summary>
        /// The ship-to fields have a single address line, unlike the vendor upload, which has two.
        /// </summary>
        public const string ShipToAddressName = "Ship To Address Name";
        public const string ShipToAddressLine1 = "Ship To Address Line 1";
        public const string ShipToCity = "Ship To City";
        public const string ShipToState = "Ship To State";
        public const string ShipToZip = "Ship To Zip";
        public const string ShipToCountry = "Ship To Country";
        public const string ShipToPhone = "Ship To Phone";
        public const string ItemName = "Item Name";
        public const string ItemQty = "Item Qty";
        public const string ItemPrice = "Item Price";
        public const string ItemTaxCode = "Item Tax Code";
        /// <summary>
        /// Expense lines mirror item lines, with their own quantity, price and tax code headers.
        /// </summary>
        public const string ExpenseItem = "Expense Item";
        public const string ExpenseQty = "Expense Qty";
        public const string ExpensePrice = "Expense Price";
        public const string ExpenseTaxCode = "Expense Tax Code";
        public const string QBId = "QB Id";
        public const string QBSyncToken = "QB Sync Token";
        public const string Error = "Error";
        public const string ErrorReason = "Error Reason";
    }
}
