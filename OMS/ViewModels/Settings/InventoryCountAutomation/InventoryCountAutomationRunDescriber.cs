/*
 * Turns one run result into a single localized message by testing conditions in a fixed order,
 * where the first match decides the message. A null result and a failed status are tested first.
 * Then come the already-ran skip and completed-with-errors. Recount programs are then passed to
 * their own describer. Other programs report, in this order, created counts, paused rules,
 * processed records that created nothing, and finally no source records at all. Because of this
 * order, a failed run that is also marked as skipped is reported as a failure.
 */
using OMS.Models.Shared.InventoryCount.Automation;
using OMS.Resources;
using OMS.Shared.Common.Enums.InventoryCount;
using System.Collections.Generic;

namespace OMS.ViewModels.Settings.InventoryCountAutomation
{
    using Dictionary = OMS.Resources.Dictionary;
    // Outcome message for a single inventory-count program run. A run that
    // already ran is reported as a skip alone.
    public class InventoryCountAutomationRunDescriber
    {
        public string Describe(InventoryCountAutomationRunResult result)
        {
            // A null result reuses the failure message with an empty detail.
            if (result == null)
                return string.Format(Dictionary.m_inventoryCountAutomationRunFailed, string.Empty);

            if (result.Status == InventoryCountRunStatus.Failed)
                return string.Format(Dictionary.m_inventoryCountAutomationRunFailed, result.ErrorMessage);

            if (result.SkippedAsAlreadyRun)
                return string.Format(Dictionary.m_inventoryCountAutomationRunAlreadyRan, result.ScheduledLocalDate);

            if (result.Status == InventoryCountRunStatus.CompletedWithErrors)
                return string.Format(
                    Dictionary.m_inventoryCountAutomationRunCompletedWithErrors,
                    result.CountOrdersCreated, result.CountRowsCreated, result.ErrorMessage);

            if (result.ProgramType == InventoryCountProgramType.Recount)
                return this.DescribeRecountRun(result);

            // For example, 2 orders, 40 rows and 35 unique locations fill the three placeholders
            // in that order.
            if (result.CountOrdersCreated > 0)
                return string.Format(
                    Dictionary.m_inventoryCountAutomationRunCreated,
                    result.CountOrdersCreated, result.CountRowsCreated, result.UniqueItemLocationsSelected);

            if (result.PausedRulesSkipped > 0)
                return string.Format(Dictionary.m_inventoryCountAutomationRunRulesPaused, result.PausedRulesSkipped);

            // Some records were processed, but none led to a count order.
            if (result.SourceRecordsProcessed != 0)
                return string.Format(Dictionary.m_inventoryCountAutomationRunNothingClaimed, result.SourceRecordsProcessed);

            return Dictionary.m_inventoryCountAutomationRunNoSourceRecords;
        }

        // A recount run can create counts, link to existing count lines, or flag
        // items for attention; say which of those happened.
        private string DescribeRecountRun(InventoryCountAutomationRunResult result)
        {
            // A recount with no processed source records is reported as having no discrepancies,
            // without checking the other counters.
            if (result.SourceRecordsProcessed == 0)
                return Dictionary.m_inventoryCountRecountRunNoDiscrepancies;

            var parts = new List<string>();

            if (result.CountOrdersCreated > 0)
                parts.Add(string.Format(Dictionary.m_inventoryCountRecountRunCreatedPart,
                    result.CountOrdersCreated, result.CountRowsCreated));

            if (result.LinkedToExistingRows > 0)
                parts.Add(string.Format(Dictionary.m_inventoryCountRecountRunLinkedPart, result.LinkedToExistingRows));

            if (result.AttentionItemsQueued > 0)
                parts.Add(string.Format(Dictionary.m_inventoryCountRecountRunAttentionPart, result.AttentionItemsQueued));

            // Records were processed, but none were created, linked or queued.
            if (parts.Count == 0)
                return string.Format(Dictionary.m_inventoryCountRecountRunNothingToDo,
                    result.SourceRecordsProcessed);

            // The parts are joined with single spaces after the processed total. For example, 12
            // processed records with created and attention parts give one outcome sentence
            // containing both.
            return string.Format(
                Dictionary.m_inventoryCountRecountRunOutcome, result.SourceRecordsProcessed, string.Join(" ", parts));
        }
    }
}
