/*
 * Records one automation run of a counting program, with its identity, scheduled business date,
 * timing, status, trigger and tallies, plus the per-row skip and warning lists.
 */
using System;
using System.Collections.Generic;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Models.Shared.InventoryCount.Automation;

public class InventoryCountAutomationRunDto
{
    /// <summary>
    /// Both lists start empty, so callers can add entries or enumerate them without null checks.
    /// </summary>
    public InventoryCountAutomationRunDto()
    {
        SkippedRecords = new List<InventoryCountAutomationSkippedRecordDto>();
        Warnings = new List<InventoryCountAutomationSkippedRecordDto>();
    }

    public string RunId { get; set; }
    public InventoryCountProgramType ProgramType { get; set; }

    // a calendar business date, match-local, never shifted to UTC; see SkipUtcConversion
    [SkipUtcConversion] public DateTime ScheduledLocalDate { get; set; }

    public DateTime StartedAt { get; set; }
    /// <summary>
    /// Nullable, unlike StartedAt, so a run that has no completion time yet can still be
    /// represented.
    /// </summary>
    public DateTime? CompletedAt { get; set; }
    public InventoryCountRunStatus Status { get; set; }
    public InventoryCountRunTrigger Trigger { get; set; }
    public int SourceRecordsProcessed { get; set; }
    public int UniqueItemLocationsSelected { get; set; }
    public int CountOrdersCreated { get; set; }
    public int CountRowsCreated { get; set; }
    public IList<InventoryCountAutomationSkippedRecordDto> SkippedRecords { get; set; }
    /// <summary>
    /// Warnings reuse the skipped-record shape, so each warning carries the same item, location,
    /// reason and note fields.
    /// </summary>
    public IList<InventoryCountAutomationSkippedRecordDto> Warnings { get; set; }
    public string ErrorMessage { get; set; }
}
