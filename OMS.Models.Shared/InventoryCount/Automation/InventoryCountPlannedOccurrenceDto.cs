using System;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Models.Shared.InventoryCount.Automation;

// One calendar day a preparation plan would populate - the date the refresh keys sweep/recount rows to -
// and its current state at the time the plan was built.
public class InventoryCountPlannedOccurrenceDto
{
    // a calendar date, match-local, never shifted to UTC; see SkipUtcConversion
    [SkipUtcConversion] public DateTime TargetCountDate { get; set; }

    /// <summary>
    /// Taken when the plan was built, so it may be out of date by the time it is read.
    /// </summary>
    public InventoryCountOccurrenceProgress State { get; set; }
}
