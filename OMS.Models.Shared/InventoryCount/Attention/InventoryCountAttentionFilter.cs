/*
 * Filters count attention items within one warehouse by state, reason, program type and query
 * text.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Models.Shared.InventoryCount.Attention;

public class InventoryCountAttentionFilter : BaseFilter
{
    public long WarehouseId { get; set; }

    public InventoryCountAttentionState? State { get; set; }

    public InventoryCountAttentionReason? Reason { get; set; }

    public InventoryCountProgramType? ProgramType { get; set; }

    /// <summary>
    /// WarehouseId is not checked, so a filter that only names a warehouse still counts as empty.
    /// </summary>
    public override bool IsEmpty =>
        State == null && Reason == null && ProgramType == null && string.IsNullOrWhiteSpace(Query);
}
