/*
 * Header texts and TableKey for the inventory adjustment edit grid.
 */
namespace OMS.Shared.Common.Columns
{
    public class InventoryAdjustmentColumns
    {
        /// <summary>
        /// The key text is "InventoryAdjustmentEdit", which differs from the class name.
        /// </summary>
        public const string TableKey = "InventoryAdjustmentEdit";

        public const string Number = "Number";
        public const string ItemQuickView = "Item Quick View";
        public const string SKU = "SKU";
        public const string Description = "Description";
        public const string TotalQtyInStock = "Total Qty in Stock";
        /// <summary>
        /// Allocated, Available and InStock are labeled per selected location, while
        /// TotalQtyInStock carries no location qualifier. The two kinds of stock figure are
        /// therefore separate columns.
        /// </summary>
        public const string Allocated = "Allocated Qty on selected location";
        public const string Available = "Available Qty on selected location";
        public const string InStock = "In Stock Qty on selected location";
        public const string QtyDifference = "Qty Difference";
        public const string QtyPerCase = "Qty Per Case";
        public const string TotalCases = "Total Cases";
        public const string UOM = "UOM";
        public const string ItemCost = "Item Cost";
        public const string LotNumber = "Lot #";
        public const string ExpirationDate = "Expiration Date";
        public const string Channel = "Channel";
    }
}
