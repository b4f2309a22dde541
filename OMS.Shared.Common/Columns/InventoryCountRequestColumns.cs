/*
 * Holds string constants for the inventory count request table and its columns, so that every user
 * of the table shares one spelling of each label.
 */
namespace OMS.Shared.Common.Columns
{
    public static class InventoryCountRequestColumns
    {

        public const string TableKey = "Inventory Count Request";

        public const string PickOrderNumber = "Pick Order #";
        public const string Upc = "UPC";
        public const string ItemName = "Item Name";
        /// <summary>
        /// Description's text is "Item Description", not the plain "Description" used by most
        /// sibling tables.
        /// </summary>
        public const string Description = "Item Description";
        public const string ManufacturerPartNumber = "MP #";
        /// <summary>
        /// Warehouse holds the text "Store", so a match on the store label resolves to this field.
        /// </summary>
        public const string Warehouse = "Store";
        public const string DefaultLocation = "Default Location";
        public const string StockLocation = "Stock Location";
        public const string InStockQty = "In Stock Qty";
        public const string ChangeQty = "Change Qty";
        public const string UnitOfMeasure = "UOM";
        public const string Brand = "Brand";
        public const string Category = "Category";
        public const string LastPickDate = "Last Pick Date";
        public const string LastAdjustedDate = "Last Adjusted Date";
        public const string LinkedOrders = "Linked Orders";
    }
}
