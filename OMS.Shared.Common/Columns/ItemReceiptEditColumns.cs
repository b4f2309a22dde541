/*
 * Header texts and TableKey for the item receipt edit grid. Quantity headers set received amounts
 * beside what is open on PO and on TO and beside the SLT quantity, since ContainerLoadOrderQty's
 * text is "SLT Qty". Packing headers give qty per carton, number of cartons, cartons per pallet
 * and number of pallets.
 */
namespace OMS.Shared.Common.Columns
{
    public class ItemReceiptEditColumns
    {
        public const string TableKey = "ItemReceiptEdit";

        public const string LineNumber = "Line #";
        public const string Area = "Area";
        public const string Image = "Image";
        public const string ItemQuickView = "Item Quick View";
        public const string ManufacturerPartNumber = "MP #";
        public const string Description = "Description";
        /// <summary>
        /// Pallet is a separate column from NumOfPallets and from LotNumber.
        /// </summary>
        public const string Pallet = "Pallet";
        public const string Brand = "Brand";
        public const string Category = "Category";
        public const string Qty = "Qty";
        public const string OpenOnPO = "Open on PO";
        public const string OpenOnTO = "Open on TO";
        public const string ContainerLoadOrderQty = "SLT Qty";
        public const string ScannedQty = "Scanned Qty";
        public const string QtyPerCarton = "Qty Per Carton";
        public const string NumOfCartons = "Num. of Cartons";
        public const string CartonPerPallet = "Carton Per Pallet";
        public const string NumOfPallets = "Num. of Pallets";
        /// <summary>
        /// LotNumber's text is "Lot/Pallet #", so this one column holds either a lot number or a
        /// pallet number.
        /// </summary>
        public const string LotNumber = "Lot/Pallet #";
        public const string TotalReceived = "Total Received";
        public const string Damaged = "Damaged";
        public const string UOM = "UOM";
        public const string SalePrice = "Sale Price";
        public const string TotalPrice = "Total Price";
        public const string NetPercent = "Net %";
        public const string PONumber = "PO #";
        public const string Channel = "Channel";
    }
}
