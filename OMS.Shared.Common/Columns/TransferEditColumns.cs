/*
 * Constant header texts for the transfer edit grid. It has line, area, item quick view, UPC and
 * transaction info, then part number, pallets, description, available, received and shipped
 * quantities, carton and pallet counts, and status.
 */
namespace OMS.Shared.Common.Columns
{
    public class TransferEditColumns
    {
        /// <summary>
        /// Saved-layout key for the transfer edit grid; the transfer list grid keeps its own key.
        /// </summary>
        public const string TableKey = "TransferEditColumns";
        public const string LineNumber = "Line #";
        public const string Area = "Area";
        public const string ItemQuickView = "Item Quick View";
        public const string Upc = "UPC";
        public const string ItemTransactionInfo = "Item Transaction Info";

        public const string Mpn = "MP#";
        public const string Pallets = "Pallets";
        public const string Description = "Description";
        public const string AvailQty = "Avail. Qty";
        public const string ReceivedQty = "Received Qty";
        public const string ShippedQty = "Shipped Qty";
        /// <summary>
        /// This set uses carton wording, "Qty Per Carton" and "Carton Per Pallet", where the vendor
        /// items set says "Units per Case" and "Case per Pallet".
        /// </summary>
        public const string QtyPerCarton = "Qty Per Carton";
        public const string NumOfCartons = "Num. of Cartons";
        public const string CartonPerPallet = "Carton Per Pallet";
        public const string NumOfPallets = "Num. of Pallets";
        public const string Status = "Status";
    }
}
