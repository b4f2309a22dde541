/*
 * Reports a scheduled count rule's status for display: its warehouse, last and next runs, the next
 * skipped date and why, the last run's status and message, and how many items need attention.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Models.Shared.InventoryCount.Automation;

public class InventoryCountScheduledRuleStatusDto
{
    public Guid RuleId { get; set; }

    public string Name { get; set; }

    public long? WarehouseId { get; set; }

    public string WarehouseName { get; set; }

    public InventoryCountProgramState State { get; set; }

    /// <summary>
    /// LastRunAt, NextRunAt, NextSkippedDate and LastAttemptAt all carry SkipUtcConversion.
    /// </summary>
    [SkipUtcConversion]
    public DateTime? LastRunAt { get; set; }

    [SkipUtcConversion]
    public DateTime? NextRunAt { get; set; }

    [SkipUtcConversion]
    public DateTime? NextSkippedDate { get; set; }

    public string NextSkippedReason { get; set; }

    public InventoryCountRunStatus LastRunStatus { get; set; }

    public string LastRunMessage { get; set; }

    [SkipUtcConversion]
    public DateTime? LastAttemptAt { get; set; }

    public int ItemsNeedingAttentionCount { get; set; }
}
