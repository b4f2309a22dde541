/*
 * Constant header texts for the item list archive upload spreadsheet, with no TableKey. The texts
 * cover item identity, three price levels, costs, type and sync settings, income, expense and
 * asset accounts, grouping fields, PO request and vendor fields, and an image link.
 */
namespace OMS.Shared.Common.Columns
{
    public class UploadExcelArchiveItemListColumns
    {
        /// <summary>
        /// Several texts differ from their field names: Name is "Item Name", Cost is "Item Cost"
        /// and ReplaceOnSyncItem is "Replace On Sync".
        /// </summary>
        public const string Name = "Item Name";
        public const string Description = "Description";
        /// <summary>
        /// This set writes "MP #" with a space; the barcode export writes "MP#".
        /// </summary>
        public const string ManufacturerPartNumber = "MP #";
        public const string Barcode = "Barcode";
        public const string PriceLevelA = "Price Level A";
        public const string PriceLevelB = "Price Level B";
        public const string PriceLevelC = "Price Level C";
        public const string Cost = "Item Cost";
        public const string ListCost = "List Cost";
        public const string ItemType = "Item Type";
        public const string ReplaceOnSyncItem = "Replace On Sync";
        public const string SyncItemAs = "Sync Item As";
        public const string IncomeAccount = "Income Account";
        public const string ExpenseAccount = "Expense Account";
        public const string AssetAccount = "Asset Account";
        public const string Department = "Department";
        public const string Brand = "Brand";
        public const string Category = "Category";
        public const string ItemClass = "Item Class";
        public const string CreatePoRequest = "Create PO Request";
        public const string SyncToQb = "Sync to QB";
        public const string PreferredVendor = "Preferred Vendor";
        public const string AssignVendor = "Assign Vendor";
        public const string ImageLink = "Image Link";
    }
}
