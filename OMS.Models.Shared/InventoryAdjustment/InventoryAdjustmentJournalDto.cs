/*
 * Gives one journal line for an inventory adjustment: its id and number, date, item names, new
 * quantity and unit of measure name.
 */
namespace OMS.Models.Shared.InventoryAdjustment;

public class InventoryAdjustmentJournalDto : Base.BaseDto
{
    public long InventoryAdjustmentId { get; set; }

    public string Number { get; set; }

    public DateTime? AdjustmentDate { get; set; }

    public long? ItemId { get; set; }

    public string ItemName { get; set; }

    public string ItemDisplayName { get; set; }

    public decimal NewQty { get; set; }

    public long? UnitOfMeasureId { get; set; }

    public string UnitOfMeasureName { get; set; }
}
