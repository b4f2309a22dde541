/*
 * Adds an allocated quantity and an item id to QtyModel.
 */
namespace OMS.Models.Shared
{
    public class ItemStockInfoModel : QtyModel
    {
        public decimal? AllocatedQty { get; set; }
        public long? ItemId { get; set; }
    }
}
