/*
 * Holds one inventory count entry: date, item, quantity, warehouse, optional location and unit of
 * measure, and a note. SaveRecordInventoryDto wraps it.
 */
namespace OMS.Models.Shared.Item.Item.RecordInventory;

public class RecordInventoryLogDto
{
    public DateTime Date { get; set; }
    public long ItemId { get; set; }
    public decimal? Qty { get; set; }
    public long WarehouseId { get; set; }
    public long? InventoryLocationId { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public string Note { get; set; }
}
