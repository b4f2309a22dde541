/*
 * Request for one item's allocated orders, narrowed by nullable warehouse, unit and location ids.
 */
namespace OMS.Models.Shared.Item
{
    public class LoadAllocatedItemOrdersInfoModel
    {
        public long ItemId { get; set; }
        public long? WarehouseId { get; set; }
        public long? UnitOfMeasureId { get; set; }
        public long? InventoryLocationId { get; set; }
    }
}
