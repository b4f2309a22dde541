/*
 * Turns a preparation plan and its run results into plain-language text. DescribePlan is worded
 * before anything runs: it asks only about NotPrepared occurrences, then appends the other days.
 * Describe is worded afterwards: it totals created orders and rows across all results and adds
 * each non-blank error. Both share Already, which groups Prepared and Completed days into a
 * sentence, and Day, which formats each date.
 */
using System.Text;

using OMS.Models.Shared.InventoryCount.Automation;
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.ViewModels.InventoryCount.Automation {

    /// <summary>
    /// Words a preparation in plain language, for the confirmation dialog and the result
    /// message.
    /// </summary>
    public class InventoryCountPreparationDescriber {

        /// <summary>
        /// What is about to happen, as a confirmation dialog message.
        /// </summary>
        public string DescribePlan(InventoryCountPreparationPlanDto plan) {

            // A null plan gets a fixed sentence instead of failing on Occurrences.
            if (plan == null) {
                return "There is nothing to prepare.";
            }

            // With no occurrences, the plan's own non-blank message wins over the default wording.
            if (plan.Occurrences.Count == 0) {
                // The reason, when the plan gives one.
                if (!string.IsNullOrWhiteSpace(plan.Message)) {
                    return plan.Message;
                }

                return "There is no scheduled count to prepare.";
            }

            // Only NotPrepared occurrences are offered; Prepared and Completed ones are described
            // by Already.
            var pending = plan.Occurrences
                .Where(x => x.State == InventoryCountOccurrenceProgress.NotPrepared)
                .ToList();

            // When nothing is pending, the answer is just the Already sentence.
            if (pending.Count == 0) {
                return Already(plan.Occurrences);
            }

            var sb = new StringBuilder();
            // One pending day gives "Prepare the count for " plus that day and "?". Three give
            // "Prepare counts for these 3 days?".
            sb.AppendLine(pending.Count == 1
                ? "Prepare the count for " + Day(pending[0].TargetCountDate) + "?"
                : "Prepare counts for these " + pending.Count + " days?");

            // The day list is written only for two or more pending days, since a single day is
            // already named in the heading. The empty list makes the loop a no-op.
            foreach (var occurrence in pending.Count > 1 ? pending : new List<InventoryCountPlannedOccurrenceDto>()) {
                // Indented slightly, so the list reads as a list rather than as the next
                // paragraph.
                sb.AppendLine("    " + Day(occurrence.TargetCountDate));
            }

            // The days of the plan that are already prepared or already counted.
            if (plan.Occurrences.Count - pending.Count > 0) {
                // The blank line keeps the already-done days apart from the question.
                sb.AppendLine();
                sb.AppendLine(Already(plan.Occurrences));
            }

            // TrimEnd drops the final AppendLine break, and the trailing blank lines when Already
            // returned an empty string.
            return sb.ToString().TrimEnd();
        }

        /// <summary>
        /// What happened, after the fact.
        /// </summary>
        public string Describe(InventoryCountPreparationPlanDto plan, IList<InventoryCountAutomationRunResult> results) {

            // A null plan passes null to Already, which answers with an empty string.
            if (results == null || results.Count == 0) {
                return "Nothing was prepared. " + Already(plan?.Occurrences);
            }

            // Totals span every result: runs creating 2 and 3 orders report 5.
            var countOrdersCreated = results.Sum(x => x.CountOrdersCreated);
            var countRowsCreated = results.Sum(x => x.CountRowsCreated);

            var sb = new StringBuilder();
            sb.AppendLine(results.Count == 1
                ? "Prepared 1 scheduled count."
                : "Prepared " + results.Count + " scheduled counts.");

            // When no orders were created, the row total is left out.
            sb.AppendLine(countOrdersCreated == 0
                ? "No count orders were created - every candidate is already on an open count."
                : countOrdersCreated + " count order(s) and " + countRowsCreated + " row(s) created.");

            // Each non-blank error goes on its own line, in result order.
            foreach (var failed in results.Where(x => !string.IsNullOrWhiteSpace(x.ErrorMessage)).Select(x => x.ErrorMessage).ToList()) {
                sb.AppendLine(failed);
            }

            return sb.ToString().TrimEnd();
        }

        /// <summary>
        /// The days that are already prepared or already done, in plain language.
        /// </summary>
        private string Already(IList<InventoryCountPlannedOccurrenceDto> occurrences) {

            // An empty string lets callers concatenate the result without checks.
            if (occurrences == null || occurrences.Count == 0) {
                return string.Empty;
            }

            var prepared = occurrences.Where(x => x.State == InventoryCountOccurrenceProgress.Prepared).ToList();
            var completed = occurrences.Where(x => x.State == InventoryCountOccurrenceProgress.Completed).ToList();

            var parts = new List<string>();
            if (prepared.Count > 0) {
                parts.Add(Days(prepared) + (prepared.Count == 1 ? " is" : " are") + " already prepared");
            }

            if (completed.Count > 0) {
                parts.Add(Days(completed) + (completed.Count == 1 ? " has" : " have") + " already been counted");
            }

            // One prepared and two completed days read "A is already prepared, and B, C have
            // already been counted."
            return parts.Count == 0 ? string.Empty : string.Join(", and ", parts) + ".";
        }

        private string Days(IList<InventoryCountPlannedOccurrenceDto> occurrences) {
            return string.Join(", ", occurrences.Select(x => Day(x.TargetCountDate)));
        }

        private string Day(DateTime date) {
            // Day and month names come from the current culture.
            return date.ToString("dddd d MMMM yyyy");
        }
    }
}
