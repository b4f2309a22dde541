using System;
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Models.Shared.InventoryCount.Automation;

// The caller's whole identity, already resolved: the rule, the business date this occurrence is on (the
// dedup key is keyed on this, never on "today"), and the occurrence the caller is completing.
public class InventoryCountOccurrenceQuery
{
    // the single named key InventoryCountSheetWarehouseGenerationStateRepository both writes (atomic
    // generation-fence bump, design-reference section 4.2) and reads (this claim, inside the same
    // transaction) under - not a call-site implementation detail any future fence caller could
    // silently fork into a second, independently-versioned key
    public const string WarehouseGenerationFenceKey = "WarehouseGeneration";
    /// <summary>
    /// ProgramType, WarehouseId and rule Id together say which rule's occurrence this is.
    /// </summary>
    public InventoryCountProgramType ProgramType { get; set; }
    public long WarehouseId { get; set; }
    public Guid InventoryCountSheetRuleId { get; set; }

    // a calendar date, match-local, never UTC-shifted - the dedup key of the caller's stored occurrence
    // row, not a clock instant
    public DateTime TargetCountDate { get; set; }

    /// <summary>
    /// A caller-supplied key naming the occurrence beside its date.
    /// </summary>
    public string OccurrenceKey { get; set; }
}
