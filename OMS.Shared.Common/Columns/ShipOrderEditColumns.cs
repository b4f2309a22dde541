/*
 * Holds constants for the ship order edit table: a key with spaces, "Ship Order Edit", and one
 * label per column. Labels such as Lot #, Location and Num. of Pallets match the pick order edit
 * set text for text.
 */
namespace OMS.Shared.Common.Columns
{
    public static class ShipOrderEditColumns
    {

        public const string TableKey = "Ship Order Edit";

        public const string LineNumber = "Line #";
        public const string Area = "Area";
        public const string Image = "Image";
        public const string ItemQuickView = "Item Quick View";
        public const string ManufacturerPartNumber = "MP #";
        public const string Description = "Description";
        public const string Brand = "Brand";
        public const string Category = "Category";
        public const string Qty = "Qty";
        public const string ScannedQty = "Scanned Qty";
        public const string ShipAvailable = "Ship Available";
        public const string PickStatus = "Pick Status";
        public const string Uom = "UOM";
        public const string UnitPerCase = "Unit Per Case";
        public const string NumOfCases = "Num. of Cases";
        public const string CasePerPallet = "Case Per Pallet";
        public const string NumOfPallets = "Num. of Pallets";
        /// <summary>
        /// LandedCost is the only cost column in this set.
        /// </summary>
        public const string LandedCost = "Landed Cost";
        public const string Location = "Location";
        public const string LotNumber = "Lot #";
        /// <summary>
        /// Pallets holds "Pallet #" here, while PickOrderEditColumns.Pallets holds "Pallets".
        /// </summary>
        public const string Pallets = "Pallet #";
        public const string Consignment = "Consignment";
        public const string Status = "Status";
    }
}
