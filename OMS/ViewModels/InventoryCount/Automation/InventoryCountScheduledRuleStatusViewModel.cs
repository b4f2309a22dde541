/*
 * Read-only view model over one scheduled rule's status, formatting its state, next skip and last
 * run for display. The model is set once in the constructor, and each property reads from it
 * directly.
 */
using MireDex.Client.ViewModels;

using OMS.Models.Shared.InventoryCount.Automation;
using OMS.Shared.Common.Enums.InventoryCount;
using OMS.Shared.Common.Extensions;

namespace OMS.ViewModels.InventoryCount.Automation {
    public class InventoryCountScheduledRuleStatusViewModel : NotificationObject<InventoryCountScheduledRuleStatusDto> {

        public InventoryCountScheduledRuleStatusViewModel(InventoryCountScheduledRuleStatusDto model) {
            Model = model;
        }

        public string Name {
            get => Model.Name;
        }

        public string WarehouseName {
            get => Model.WarehouseName;
        }

        public string StateName {
            get => Model.State.GetEnumName();
        }

        public DateTime? LastRunAt {
            get => Model.LastRunAt;
        }

        public DateTime? NextRunAt {
            get => Model.NextRunAt;
        }

        /// <summary>
        /// Null when no skip is set. Otherwise it is the short date, plus " - " and the reason when
        /// the reason is not blank. For example, a whitespace reason leaves the date alone.
        /// </summary>
        public string NextSkipped {
            get => Model.NextSkippedDate.HasValue
                ? $"{Model.NextSkippedDate.Value.ToShortDateString()}{(string.IsNullOrWhiteSpace(Model.NextSkippedReason) ? string.Empty : " - " + Model.NextSkippedReason)}"
                : null;
        }

        public string LastRunResult {
            // NotRun maps to null, so a rule that never ran shows no result instead of an enum
            // name.
            get => Model.LastRunStatus == InventoryCountRunStatus.NotRun ? null : Model.LastRunStatus.GetEnumName();
        }

        public string LastRunMessage {
            get => Model.LastRunMessage;
        }

        public int ItemsNeedingAttentionCount {
            get => Model.ItemsNeedingAttentionCount;
        }

        /// <summary>
        /// True for any state other than Running, for waiting items, or for a Failed or
        /// CompletedWithErrors last run; an Interrupted run alone does not set it.
        /// </summary>
        public bool NeedsAttention {
            get => Model.State != InventoryCountProgramState.Running ||
                   Model.ItemsNeedingAttentionCount > 0 ||
                   Model.LastRunStatus == InventoryCountRunStatus.Failed ||
                   Model.LastRunStatus == InventoryCountRunStatus.CompletedWithErrors;
        }
    }
}
