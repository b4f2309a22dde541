/*
 * Describes one merged count line: the selling item, its location, an optional pallet and the
 * counted quantity.
 */
using OMS.Models.Shared.Item.SellingItem;

namespace OMS.Domain.Models.InventoryCount
{
    public class InventoryCountOrderMergeItemsPanelResultModel
    {
        public SellingItemModel Item { get; set; }
        public long LocationId { get; set; }
        public long? PalletId { get; set; }
        public decimal Counted { get; set; }
    }
}
