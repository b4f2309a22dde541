/*
 * Holds an item's available and damaged quantities for one warehouse and unit of measure.
 */
namespace OMS.Models.Shared.Item.Item;

public class ItemWarehouseStockQtyModel
{
    public long ItemId { get; set; }

    public long? WarehouseId { get; set; }

    public long? UnitOfMeasureId { get; set; }

    public decimal AvailInStockQty { get; set; }

    public decimal DamagedQty { get; set; }
}
