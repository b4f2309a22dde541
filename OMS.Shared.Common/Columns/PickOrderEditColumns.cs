/*
 * Holds constants for the pick order edit table: one table key containing spaces and one label per
 * column, so grid code can share a single spelling of each. Several labels use short forms. The
 * same text also appears in other tables' constant sets.
 */
namespace OMS.Shared.Common.Columns
{
    public static class PickOrderEditColumns
    {

        public const string TableKey = "Pick Order Edit";

        public const string LineNumber = "Line #";
        public const string Area = "Area";
        public const string Customer = "Customer";
        /// <summary>
        /// ShipOrderNumber is stored as the abbreviation "SHO #", and ShipOrderStatus as "SHO
        /// status" with a lowercase s.
        /// </summary>
        public const string ShipOrderNumber = "SHO #";
        public const string RouteNumber = "Route #";
        public const string ItemQuickView = "Item Quick View";
        public const string Upc = "UPC";
        public const string ManufacturerPartNumber = "MP #";
        public const string Description = "Description";
        public const string OrderQty = "Order Qty";
        public const string ScannedQty = "Scanned Qty";
        public const string AllocatedQty = "Allocated Qty";
        public const string AvailableInStock = "Available In Stock";
        public const string Uom = "UOM";
        public const string UnitsPerCase = "Units Per Case";
        public const string NumOfCases = "Num. of Cases";
        public const string CasePerPallet = "Case Per Pallet";
        public const string NumOfPallets = "Num. of Pallets";
        /// <summary>
        /// Pallets ("Pallets") and NumOfPallets ("Num. of Pallets") are distinct labels.
        /// ShipOrderEditColumns uses "Pallet #" for its own Pallets field.
        /// </summary>
        public const string Pallets = "Pallets";
        public const string Picker = "Picker";
        public const string PickStatus = "Pick Status";
        public const string Location = "Location";
        public const string LotNumber = "Lot #";
        public const string ExpirationDate = "Expiration Date";
        public const string ShipOrderStatus = "SHO status";
        /// <summary>
        /// PurchaseOrderNumber holds "PO #", the same text that PoNumber holds in other tables.
        /// </summary>
        public const string PurchaseOrderNumber = "PO #";
        public const string VendorName = "Vendor Name";
        public const string DefaultPickLocation = "Default Pick Location";
        public const string Brand = "Brand";
        public const string Category = "Category";
        public const string FinishedPicking = "Finished Picking";
        public const string NotFound = "Not Found";
        public const string PalletAllocation = "Pallet Allocation";
        public const string Image = "Image";
        public const string SerialNumber = "Serial #";
        public const string SuggestedQty = "Suggested Qty";
    }
}
