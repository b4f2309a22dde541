/*
 * Holds constants for the sale order line edit table: the "SaleOrderEditItems" key and one label
 * per column, covering quantities, pricing, tax, split shipping and status. A label matched by its
 * text resolves to the field whose value equals it, not to the field name.
 */
namespace OMS.Shared.Common.Columns
{
    public static class SaleOrderEditColumns
    {
        public const string TableKey = "SaleOrderEditItems";

        public const string LineNumber = "Line #";
        public const string Area = "Area";
        public const string ItemQuickView = "Item Quick View";
        public const string Item = "Item";
        public const string ManufacturerPartNumber = "MP #";
        public const string Description = "Description";
        public const string Brand = "Brand";
        public const string Category = "Category";
        public const string OriginalQty = "Original Qty";
        /// <summary>
        /// OriginalQty and Qty are distinct columns, as are Qty and PiecesQty.
        /// </summary>
        public const string Qty = "Qty";
        public const string UnitPerCase = "Unit Per Case";
        public const string NumOfCases = "Num. of Cases";
        public const string Rate = "Rate";
        public const string Discount = "Discount";
        public const string RatePerPiece = "Rate Per Piece";
        public const string PiecesQty = "Pieces Qty";
        public const string CasePerPallet = "Case Per Pallet";
        public const string NumOfPallets = "Num. of Pallets";
        public const string Invoiced = "Invoiced";
        public const string Uom = "UOM";
        public const string Tax = "Tax";
        public const string TaxAmount = "Tax Amount";
        public const string RemainingToShip = "Remaining to Ship";
        /// <summary>
        /// SplitShipQTY and SplitShipQTYByCase differ only by the " by Case" suffix, so matching on
        /// a prefix would hit both.
        /// </summary>
        public const string SplitShipQTY = "Split Ship QTY";
        public const string SplitShipQTYByCase = "Split Ship QTY by Case";
        public const string ScheduleToShip = "Schedule to Ship";
        public const string Shipped = "Shipped";
        public const string Settings = "Settings";
        /// <summary>
        /// Avail and Settings have the same text as in PointOfSaleEditColumns, and Avail and Status
        /// also appear in SaleOrderEditExpensesColumns.
        /// </summary>
        public const string Avail = "Avail";
        public const string Status = "Status";
        public const string LotNumber = "Lot #";
        public const string Channel = "Channel";
        public const string Document = "Document";
        public const string PurchaseDate = "Purchase Date";
        public const string Image = "Image";
    }
}
