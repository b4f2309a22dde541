/*
 * Plain data for one adjustment line: item and location ids, with an optional pallet, difference
 * and count order item link.
 */
namespace OMS.Domain.Models.InventoryAdjustment
{
    public class InitInventoryAdjustmentItemModel
    {
        public long ItemId { get; set; }
        public long LocationId { get; set; }
        public long? PalletId { get; set; }
        public decimal? Difference { get; set; }
        public long? InventoryCountOrderItemId { get; set; }
    }
}
