/*
 * Identifies an item, and optionally its bin, that a run passed over, with reason and note.
 */
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Models.Shared.InventoryCount.Automation;

public class InventoryCountAutomationSkippedRecordDto
{
    public long ItemId { get; set; }
    public long? InventoryLocationId { get; set; }
    public InventoryCountSkipReason Reason { get; set; }
    public string Note { get; set; }
}
