/*
 * Header texts and TableKey for the inventory adjustment list grid. It shows In Stock, New Qty and
 * Qty Difference side by side, along with COGS, total, location, store, type, source and user.
 */
using System.Collections.Generic;

namespace OMS.Shared.Common.Columns
{
    public class InventoryAdjustmentListColumns
    {
        /// <summary>
        /// The key contains spaces and reads as a display title rather than the class name.
        /// </summary>
        public const string TableKey = "Inventory Adjustment List";

        public const string InventoryAdjustment = "Inventory Adjustment #";
        public const string Date = "Date";
        public const string ItemName = "Item Name";
        public const string Description = "Description";
        public const string InStock = "In Stock";
        public const string NewQty = "New Qty";
        public const string QtyDifference = "Qty Difference";
        public const string Cogs = "COGS";
        public const string Total = "Total";
        public const string Location = "Location";
        public const string Store = "Store";
        public const string Type = "Type";
        public const string Source = "Source";
        public const string User = "User";
    }
}
