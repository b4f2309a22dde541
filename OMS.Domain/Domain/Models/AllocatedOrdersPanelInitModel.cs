/*
 * Identifies an item, plus an optional warehouse, unit of measure and inventory location, to set
 * up an allocated-orders panel.
 */
namespace OMS.Domain.Models
{
    public class AllocatedOrdersPanelInitModel
    {
        public long ItemId { get; set; }

        public long? WarehouseId { get; set; }
        
        public long? UnitOfMeasureId { get; set; }

        public long? InventoryLocationId { get; set; }
    }
}
