/*
 * Describes a count request candidate: item, warehouse, location, reason, and flags for an
 * existing open count row link or another open count.
 */
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.InventoryCount.Automation;

public class InventoryCountRequestCandidateDto
{
    public long Id { get; set; }

    public long ItemId { get; set; }

    public long WarehouseId { get; set; }

    public long InventoryLocationId { get; set; }

    public InventoryCountRequestReason Reason { get; set; }

    public bool AlreadyLinkedToOpenCountRow { get; set; }

    public bool OtherOpenCountExists { get; set; }
}
