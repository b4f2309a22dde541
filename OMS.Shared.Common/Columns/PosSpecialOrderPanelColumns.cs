/*
 * Header texts and TableKey for the POS special order panel. It covers quantities in units and in
 * cases, allocation against stock, pricing, pallets and an Action column.
 */
namespace OMS.Shared.Common.Columns
{
    public class PosSpecialOrderPanelColumns
    {
        public const string TableKey = "PosSpecialOrderPanel";

        public const string Item = "Item";
        public const string Description = "Description";
        public const string Location = "Location";
        public const string Status = "Status";
        public const string Qty = "Qty";
        public const string UnitPerCase = "Unit Per Case";
        public const string NumOfCases = "Num. of Cases";
        public const string AllocatedQty = "Allocated Qty";
        public const string AvailInStock = "Avail. In Stock";
        /// <summary>
        /// RemainingShipped's text, "Remaining / Shipped", puts two figures under one header.
        /// </summary>
        public const string RemainingShipped = "Remaining / Shipped";
        public const string QtyToAllocate = "Qty to Allocate";
        public const string Rate = "Rate";
        public const string Amount = "Amount";
        public const string Pallets = "Pallets";
        public const string Action = "Action";
    }
}
