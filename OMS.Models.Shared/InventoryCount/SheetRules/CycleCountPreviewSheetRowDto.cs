/*
 * Describes one preview row of a cycle count sheet: the item, an optional location, a quantity and
 * the row's stock kind.
 */
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Models.Shared.InventoryCount.SheetRules
{
    public class CycleCountPreviewSheetRowDto
    {
        public long ItemId { get; set; }
        public string ItemNumber { get; set; }
        public string ItemName { get; set; }
        /// <summary>
        /// Nullable, unlike ItemId, so a row can have no location id.
        /// </summary>
        public long? InventoryLocationId { get; set; }
        public string LocationName { get; set; }
        public decimal Qty { get; set; }

        public InventoryCountStockKind StockKind { get; set; }
    }
}
