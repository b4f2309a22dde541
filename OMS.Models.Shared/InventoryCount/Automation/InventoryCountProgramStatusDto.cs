using System;
using System.Collections.Generic;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Models.Shared.InventoryCount.Automation;

/// <summary>
/// LastRunAt and NextRunAt are UTC instants shown in the caller's own timezone.
/// </summary>
public class InventoryCountProgramStatusDto
{
    public InventoryCountProgramType ProgramType { get; set; }
    public long WarehouseId { get; set; }
    public string WarehouseName { get; set; }
    public InventoryCountProgramState State { get; set; }

    // clock instants (a real run's actual completion, or the next run's scheduled send time), kept in UTC
    // so a caller can format them in its own display timezone (IMPL-NOTES.md K-31)
    [SkipUtcConversion] public DateTime? LastRunAt { get; set; }
    [SkipUtcConversion] public DateTime? NextRunAt { get; set; }

    public int ItemsNeedingAttentionCount { get; set; }
    public CycleCountCoverageDto CycleCountCoverage { get; set; }

    // distinguishes "no rules at all" (0) from "this path doesn't know" (null).
    public int? EnabledRuleCount { get; set; }

    /// <summary>
    /// LastRunStatus and LastRunMessage describe the latest attempt, whether it succeeded or
    /// failed.
    /// </summary>
    public InventoryCountRunStatus LastRunStatus { get; set; }
    public string LastRunMessage { get; set; }

    // a clock instant; see SkipUtcConversion
    [SkipUtcConversion] public DateTime? LastAttemptAt { get; set; }

    // a clock instant, distinct from LastAttemptAt - null when this program has never completed
    // successfully, so a caller can tell 'never ran' from 'last ran but failed'
    [SkipUtcConversion] public DateTime? LastSuccessfulRunAt { get; set; }

    /// <summary>
    /// Order Ids kept from the last run; may be null.
    /// </summary>
    public IList<long> RetainedInventoryCountOrderIds { get; set; }
    /// <summary>
    /// Totals from the last run only, not across runs.
    /// </summary>
    public int LastRunCountOrdersCreated { get; set; }
    public int LastRunCountRowsCreated { get; set; }

    // a scheduled send time / a calendar day, kept in their true timezone rather than shifted to UTC -
    // see SkipUtcConversion
    [SkipUtcConversion] public DateTime? NextScheduledOccurrence { get; set; }
    /// <summary>
    /// Each prepared occurrence is a calendar day and must never be shifted to UTC.
    /// </summary>
    [SkipUtcConversion] public IList<DateTime> PreparedOccurrences { get; set; }
    [SkipUtcConversion] public DateTime? LastCompletedOccurrence { get; set; }
}
