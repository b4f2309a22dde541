using System;
using System.Collections.Generic;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Models.Shared.InventoryCount.Automation;

public class InventoryCountAutomationRunResult
{
    /// <summary>
    /// All collections start empty; a run that created nothing reports empty lists and an empty
    /// map.
    /// </summary>
    public InventoryCountAutomationRunResult()
    {
        CreatedInventoryCountOrderIds = new List<long>();
        KeptInventoryCountOrderIds = new List<long>();
        CreatedInventoryCountOrderRowCounts = new Dictionary<long, int>();
    }

    /// <summary>
    /// Orders kept as they were, as opposed to orders this run created.
    /// </summary>
    public IList<long> KeptInventoryCountOrderIds { get; set; }

    // final Items.Count per created order
    public IDictionary<long, int> CreatedInventoryCountOrderRowCounts { get; set; }

    public string RunId { get; set; }
    public InventoryCountProgramType ProgramType { get; set; }
    public InventoryCountRunTrigger Trigger { get; set; }
    public InventoryCountRunStatus Status { get; set; }

    // a calendar business date, match-local, never shifted to UTC; see SkipUtcConversion
    [SkipUtcConversion] public DateTime ScheduledLocalDate { get; set; }

    public int SourceRecordsProcessed { get; set; }
    public int UniqueItemLocationsSelected { get; set; }
    public int CountOrdersCreated { get; set; }
    public int CountRowsCreated { get; set; }
    public int SkippedRecordsCount { get; set; }
    public int PausedRulesSkipped { get; set; }
    public int LinkedToExistingRows { get; set; }
    public int AttentionItemsQueued { get; set; }
    public IList<long> CreatedInventoryCountOrderIds { get; set; }
    public string ErrorMessage { get; set; }

    // the run log persistence failure's own detail, so the automation service can log why the row never
    // persisted - kept off the UI-facing message so it never renders verbatim as noise
    public string RunLogPersistenceError { get; set; }

    /// <summary>
    /// Set when an earlier run had already handled this occurrence, so nothing was created here.
    /// </summary>
    public bool SkippedAsAlreadyRun { get; set; }
    /// <summary>
    /// Explains a run that finished without producing any work.
    /// </summary>
    public string NoWorkReason { get; set; }
}
