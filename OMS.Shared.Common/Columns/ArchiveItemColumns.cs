/*
 * Holds the column header texts for the archive item grid, and TableKey names the grid itself.
 * Each value is the literal header text, and it often differs from the member name: Name is "Item
 * Name", Cost is "Item Cost" and ManufacturerPartNumber is "MP #".
 */
using System.Collections.Generic;

namespace OMS.Shared.Common.Columns
{
    public class ArchiveItemColumns
    {
        /// <summary>
        /// Identifies the table as a whole and is separate from every column text below.
        /// </summary>
        public const string TableKey = "ArchiveItemColumns";

        public const string Image = "Image";
        public const string Name = "Item Name";
        public const string Description = "Description";
        public const string ManufacturerPartNumber = "MP #";
        public const string Barcode = "Barcode";
        public const string Cost = "Item Cost";
        public const string ListCost = "List Cost";
        public const string ItemType = "Item Type";
        public const string PriceLevelA = "Price Level A";
        public const string PriceLevelB = "Price Level B";
        public const string PriceLevelC = "Price Level C";
        public const string ItemClass = "Item Class";
        public const string Department = "Department";
        public const string Category = "Category";
        public const string Brand = "Brand";
        public const string SyncItemAs = "Sync Item As";
        public const string IncomeAccount = "Income Account";
        public const string ExpenseAccount = "Expense Account";
        public const string AssetAccount = "Asset Account";
        public const string SyncToQb = "Sync to QB";
        public const string ReplaceOnSyncItem = "Replace On Sync";
        public const string CreatePoRequest = "Create PO Request";
        public const string AssignVendor = "Assign Vendor";
        public const string PreferredVendor = "Preferred Vendor";
    }
}
