/*
 * Holds the table key and column label constants for replenishment moves. Each From field has a
 * matching To field: StoreFrom/StoreTo, FromLocation/ToLocation, PalletFrom/PalletTo, and the
 * quantity on each location.
 */
using System.Collections.Generic;

namespace OMS.Shared.Common.Columns
{
    public static class ReplenishmentListColumns
    {
        public const string TableKey = "Replenishment List";
        public const string SourceNumber = "Source #";
        public const string Date = "Date";
        public const string ItemName = "Item Name";
        public const string ItemDescription = "Item Description";
        public const string StoreTo = "Store To";
        public const string StoreFrom = "Store From";
        /// <summary>
        /// MoveQty and ReplenishmentQty are separate labels.
        /// </summary>
        public const string MoveQty = "Move Qty";
        public const string FromLocation = "From Location";
        public const string PalletFrom = "Pallet From";
        /// <summary>
        /// QtyOnFromLocation and QtyOnToLocation have the same wording except for the direction
        /// word.
        /// </summary>
        public const string QtyOnFromLocation = "Qty on From Location";
        public const string Uom = "UOM";
        public const string ToLocation = "To Location";
        public const string PalletTo = "Pallet To";
        public const string QtyOnToLocation = "Qty on To Location";
        public const string ReplenishmentQty = "Replenishment Qty";
    }
}
