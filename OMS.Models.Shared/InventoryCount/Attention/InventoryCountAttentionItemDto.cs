/*
 * Describes one item flagged for count attention in a warehouse: the program and reason, its
 * state, where it was resolved or why it was dismissed, when it was first and last seen, item
 * details and a row count.
 */
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Models.Shared.InventoryCount.Attention;

public class InventoryCountAttentionItemDto
{
    public Guid Id { get; set; }

    public long ItemId { get; set; }

    public long WarehouseId { get; set; }

    public InventoryCountProgramType ProgramType { get; set; }

    public InventoryCountAttentionReason Reason { get; set; }

    public InventoryCountAttentionState State { get; set; }

    public long? ResolvedLocationId { get; set; }

    public string ResolvedLocationName { get; set; }

    public string DismissReasonText { get; set; }

    public DateTime FirstSeenAt { get; set; }

    public DateTime LastSeenAt { get; set; }

    public string ItemNumber { get; set; }

    public string ItemName { get; set; }

    public int RowsCount { get; set; }
}
