using MireDex.Client.ViewModels;

using OMS.Models.Shared.InventoryCount.Automation;
using OMS.Shared.Common.Enums.InventoryCount;
using OMS.Shared.Common.Extensions;

namespace OMS.ViewModels.InventoryCount.Automation {
    public class InventoryCountProgramSummaryViewModel : NotificationObject<InventoryCountProgramStatusDto> {

        public InventoryCountProgramSummaryViewModel(InventoryCountProgramStatusDto model) {
            Model = model;
        }

        public string ProgramName {
            get => Model.ProgramType.GetEnumName();
        }

        public string StateName {
            get => Model.State.GetEnumName();
        }

        public bool IsRunning {
            get => Model.State == InventoryCountProgramState.Running;
        }

        /// <summary>
        /// When the program last tried to run, falling back on when it last ran.
        /// </summary>
        public DateTime? LastRunAt {
            // LastAttemptAt takes precedence, so a run that was attempted but never finished still
            // shows as the latest run.
            get => Model.LastAttemptAt ?? Model.LastRunAt;
        }

        /// <summary>
        /// The last run that actually finished - so "the counts are all up to date" and "the last
        /// attempt died part way through" are not read as the same thing.
        /// </summary>
        public DateTime? LastSuccessfulRunAt {
            get => Model.LastSuccessfulRunAt;
        }

        public DateTime? NextRunAt {
            get => Model.NextRunAt;
        }

        /// <summary>
        /// What the last run did, in words.
        /// </summary>
        public string LastRunSummary {
            get {
                // "Has not run yet" depends only on whether either time is set, not on
                // LastRunStatus.
                if (!LastRunAt.HasValue) {
                    return "Has not run yet";
                }

                if (Model.LastRunStatus == InventoryCountRunStatus.Interrupted) {

                    // The run stopped reporting, so whether it finished is not known.  It is
                    // worded on its own rather than as a failure.
                    return $"Last run was INTERRUPTED (started {LastRunAt:ddd d MMM HH:mm}) and its " +
                        "outcome is not known: " +
                        (Model.LastRunMessage ?? "it stopped reporting and holds nothing now.") +
                        LastSuccessNote();
                }

                if (Model.LastRunStatus == InventoryCountRunStatus.Running) {

                    // It has been started but has not reported anything yet; "0 order(s) and 0
                    // row(s)" would read as a finding.
                    return $"Generating now - started {LastRunAt:ddd d MMM HH:mm}." + LastSuccessNote();
                }

                if (Model.LastRunStatus == InventoryCountRunStatus.Skipped) {

                    // A run that did NOT happen - another one was already in flight - says
                    // nothing about what is on hand, so it is not reported as a 0/0 finding.
                    return "Last attempt did not run: " +
                        (Model.LastRunMessage ?? "another run was already generating.") +
                        LastSuccessNote();
                }

                if (Model.LastRunStatus == InventoryCountRunStatus.Failed) {
                    // Kept order ids are listed only for a failed run; the other statuses never
                    // show them.
                    return "Last run FAILED: " + (Model.LastRunMessage ?? "no reason recorded") + RetainedOrdersNote() + LastSuccessNote();
                }

                // A run that created no orders reads "created nothing" even if the row count is
                // non-zero.
                var works = Model.LastRunCountOrdersCreated == 0
                    ? "created nothing"
                    : $"created {Model.LastRunCountOrdersCreated} count order(s), {Model.LastRunCountRowsCreated} row(s)";

                if (Model.LastRunStatus == InventoryCountRunStatus.CompletedWithErrors) {
                    return "Last run finished with errors and " + works +
                        (Model.LastRunMessage == null ? string.Empty : ": " + Model.LastRunMessage);
                }

                // Any status not handled above, including a plain completed run, falls through to
                // this wording.
                return "Last run " + works;
            }
        }

        /// <summary>
        /// The count orders a failed run kept because counting had already started on them.
        /// </summary>
        private string RetainedOrdersNote() {

            var retained = Model.RetainedInventoryCountOrderIds;

            if (retained == null || retained.Count == 0) {
                return string.Empty;
            }

            // Example: ids 12 and 15 give " Count order(s) kept because counting had already
            // started: 12, 15."
            return " Count order(s) kept because counting had already started: " +
                string.Join(", ", retained) + ".";
        }

        private string LastSuccessNote() {
            // Every note starts with a space, so it can be appended directly to a sentence ending
            // in a full stop.
            return Model.LastSuccessfulRunAt.HasValue
                ? $" Last successful run {Model.LastSuccessfulRunAt:ddd d MMM HH:mm}."
                : " It has not completed successfully since.";
        }

        /// <summary>
        /// The occurrences a run has already prepared, in words.
        /// </summary>
        public string PreparedWork {
            get {

                // A list - several days can be prepared at once.
                var prepared = Model.PreparedOccurrences;

                if (prepared == null || prepared.Count == 0) {
                    // Null rather than an empty string when nothing is prepared; HasPreparedWork
                    // uses the same test, so the two stay consistent.
                    return null;
                }

                return prepared.Count == 1
                    ? "Already prepared for " + Day(prepared[0]) + "."
                    : "Already prepared for " + prepared.Count + " days: " +
                      string.Join(", ", prepared.Select(Day)) + ".";
            }
        }

        public bool HasPreparedWork {
            get => Model.PreparedOccurrences != null && Model.PreparedOccurrences.Count > 0;
        }

        public DateTime? LastCompletedOccurrence {
            get => Model.LastCompletedOccurrence;
        }

        public DateTime? NextScheduledOccurrence {
            get => Model.NextScheduledOccurrence;
        }

        private string Day(DateTime date) {
            return date.ToString("ddd d MMM");
        }

        public bool NeedsAttention {
            // Skipped and Running are not attention states, because neither says anything about
            // what is on hand.
            get => Model.ItemsNeedingAttentionCount > 0 ||
                   Model.LastRunStatus == InventoryCountRunStatus.Failed ||
                   Model.LastRunStatus == InventoryCountRunStatus.CompletedWithErrors ||
                   Model.LastRunStatus == InventoryCountRunStatus.Interrupted;
        }

        public int ItemsNeedingAttentionCount {
            get => Model.ItemsNeedingAttentionCount;
        }

        public int? EnabledRuleCount {
            get => Model.EnabledRuleCount;
        }

        public bool IsScheduledRules {
            get => Model.ProgramType == InventoryCountProgramType.ScheduledRuleCount;
        }
    }
}
