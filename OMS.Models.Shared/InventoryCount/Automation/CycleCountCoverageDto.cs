using System;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Models.Shared.InventoryCount.Automation;

// A precomputed whole-cycle summary for one facility's Cycle Count program - how much of it has been
// covered, independent of any one day's capped preview. See the no-op-at-cap design.
public class CycleCountCoverageDto
{
    // every item+bin row the program could ever cover, regardless of 'already being counted'/coverage/exclusions
    public int TotalEligibleUnitCount { get; set; }

    /// <summary>
    /// TotalEligibleUnitCount is counted in item+bin units, which the Count fields here may not
    /// match one for one.
    /// </summary>
    public int TotalEligibleCount { get; set; }

    // how many item+bin rows the next run would generate - distinct from the two fields above so a caller
    // can no-op when there's nothing left to do even if rows remain eligible (design §3)
    public int NextRunUnitCount { get; set; }

    /// <summary>
    /// NextRunRowCount counts the rows the next run would create, beside the unit count above; when
    /// both are zero the run has nothing to do.
    /// </summary>
    public int NextRunRowCount { get; set; }

    public int PositiveStockCount { get; set; }

    public int AlreadyOnOpenCountCount { get; set; }

    public int ItemsNeedingAttentionCount { get; set; }

    /// <summary>
    /// DailyTarget and CycleLengthDays are the pace the coverage is measured against.
    /// </summary>
    public int DailyTarget { get; set; }

    public int CycleLengthDays { get; set; }

    public int NeverCountedCount { get; set; }
    public int ZeroStockCount { get; set; }
    public int NegativeStockCount { get; set; }
    public DateTime? OldestCountedAt { get; set; }

    // the next occurrence to run (or resume) - a calendar day, match-local, never shifted to UTC; see
    // SkipUtcConversion
    [SkipUtcConversion] public DateTime? TargetCountDate { get; set; }

    /// <summary>
    /// Goes with TargetCountDate: the progress of that next occurrence.
    /// </summary>
    public InventoryCountOccurrenceProgress OccurrenceState { get; set; }

    public int KnownLocationRowCount { get; set; }

    public int FindItemTaskCount { get; set; }

    public int ExcludedCount { get; set; }

    public int SheetCount { get; set; }

    public int UnitsAlreadyCoveredCount { get; set; }

    // this FindItem count's search scope joined with ', ' - a free-text label for the preview, so staff
    // can tell which filter the cap applies to (design §3); null when the count has no scopes
    public string FindItemSearchScope { get; set; }
}
