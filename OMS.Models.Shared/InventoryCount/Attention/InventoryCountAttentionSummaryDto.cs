/*
 * Totals attention items by state, with an optional earliest first-seen time.
 */
namespace OMS.Models.Shared.InventoryCount.Attention;

public class InventoryCountAttentionSummaryDto
{
    public int NeedsAttentionCount { get; set; }

    public int ResolvedCount { get; set; }

    public int CountedCount { get; set; }

    public int DismissedCount { get; set; }

    public DateTime? OldestFirstSeenAt { get; set; }
}
