/*
 * Header texts and TableKey for the purchase order edit grid. Quantity headers run from Original
 * Qty and Actual Qty through shipped, received and returned amounts. They sit next to stock
 * figures (In Stock, Incoming PO), packing into cartons and pallets, and CBM.
 */
namespace OMS.Shared.Common.Columns
{
    public class PurchaseOrderEditColumns
    {
        public const string TableKey = "PurchaseOrderEdit";

        public const string LineNumber = "Line #";
        public const string Area = "Area";
        public const string Image = "Image";
        public const string ItemQuickView = "Item Quick View";
        /// <summary>
        /// ItemQuickView and ItemTransactionInfo are two separate columns.
        /// </summary>
        public const string ItemTransactionInfo = "Item Transaction Info";
        public const string ManufacturerPartNumber = "MP #";
        public const string Description = "Description";
        public const string Pallet = "Pallet";
        public const string Brand = "Brand";
        public const string Category = "Category";
        public const string Qty = "Qty";
        public const string OriginalQty = "Original Qty";
        public const string ActualQty = "Actual Qty";
        public const string InStock = "In Stock";
        public const string IncomingPO = "Incoming PO";
        /// <summary>
        /// LandedCost sits among the quantity headers, after IncomingPO.
        /// </summary>
        public const string LandedCost = "Landed Cost";
        public const string ReceivedQty = "Received Qty";
        public const string ReturnQty = "Return Qty";
        public const string ShippedQty = "Shipped Qty";
        /// <summary>
        /// EstTimeOfArrival's text uses a lower-case "time": "Est. time of Arrival".
        /// </summary>
        public const string EstTimeOfArrival = "Est. time of Arrival";
        public const string Status = "Status";
        public const string QtyPerCarton = "Qty Per Carton";
        public const string NumOfCartons = "Num. of Cartons";
        public const string CartonPerPallet = "Carton Per Pallet";
        public const string NumOfPallets = "Num. of Pallets";
        public const string UOM = "UOM";
        public const string Channel = "Channel";
        public const string Tasks = "Tasks";
        /// <summary>
        /// CBM is kept as the bare abbreviation.
        /// </summary>
        public const string CBM = "CBM";
    }
}
