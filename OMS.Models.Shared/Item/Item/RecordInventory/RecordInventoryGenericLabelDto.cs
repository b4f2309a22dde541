/*
 * Describes a label request for a counted item quantity at a warehouse, with an optional location
 * and unit of measure. CountOfLabels defaults to one label.
 */
namespace OMS.Models.Shared.Item.Item.RecordInventory;

public class RecordInventoryGenericLabelDto
{
    public DateTime Date { get; set; }
    public long ItemId { get; set; }
    public decimal? Qty { get; set; }

    public int CountOfLabels { get; set; } = 1;
    public long WarehouseId { get; set; }
    public long? InventoryLocationId { get; set; }
    public long? UnitOfMeasureId { get; set; }
}
