using System;
using System.Collections.Generic;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Models.Shared.InventoryCount.Automation;

public class InventoryCountAutomationStatusDto
{
    /// <summary>
    /// Both lists start empty, so a warehouse with no programs reads as empty lists.
    /// </summary>
    public InventoryCountAutomationStatusDto()
    {
        Programs = new List<InventoryCountProgramStatusDto>();
        ScheduledRules = new List<InventoryCountScheduledRuleStatusDto>();
    }

    public IList<InventoryCountProgramStatusDto> Programs { get; set; }

    // scheduled rules within each program, separate from the Programs list - design-reference.md
    public IList<InventoryCountScheduledRuleStatusDto> ScheduledRules { get; set; }

    public int TotalItemsNeedingAttentionCount { get; set; }
    /// <summary>
    /// Whether picking recounts are on; the two run times below go with it.
    /// </summary>
    public bool PickingRecountsEnabled { get; set; }

    // a clock instant, kept in UTC so a caller can format it in its own display timezone (IMPL-NOTES.md
    // K-31); see SkipUtcConversion
    [SkipUtcConversion] public DateTime? PickingRecountLastRunAt { get; set; }

    // a clock instant; see SkipUtcConversion
    [SkipUtcConversion] public DateTime? PickingRecountNextRunAt { get; set; }

    /// <summary>
    /// Whether cycle counts are on; the two run times below go with it.
    /// </summary>
    public bool CycleCountsEnabled { get; set; }

    // a clock instant; see SkipUtcConversion
    [SkipUtcConversion] public DateTime? CycleCountLastRunAt { get; set; }

    // a clock instant, not a calendar TargetCountDate; see SkipUtcConversion
    [SkipUtcConversion] public DateTime? CycleCountNextRunAt { get; set; }

    // FEAT-CYCLE-COUNT-SETTINGS-HUB design-reference section 3. Null when not computed this call,
    // non-null for settings-modal/list-page reads.
    public CycleCountCoverageDto CycleCountCoverage { get; set; }
}
