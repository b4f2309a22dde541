/*
 * Exposes a persisted run's fields for binding. It turns the program, status and trigger enums
 * into display names and reduces the skipped-record and warning lists to counts.
 */
using MireDex.Client.ViewModels;
using OMS.Shared.Common.Enums.InventoryCount;
using OMS.Shared.Common.Extensions;
using System;
using OMS.Models.Shared.InventoryCount.Automation;

namespace OMS.ViewModels.Settings.InventoryCountAutomation
{
    // Display wrapper around one persisted run.
    public class InventoryCountAutomationRunViewModel : NotificationObject<InventoryCountAutomationRunDto>
    {
        public InventoryCountAutomationRunViewModel(InventoryCountAutomationRunDto model)
        {
            this.Model = model;
        }

        public string ProgramName => this.Model.ProgramType.GetEnumName();
        public string StatusName => this.Model.Status.GetEnumName();
        public string TriggerName => this.Model.Trigger.GetEnumName();
        public DateTime ScheduledLocalDate => this.Model.ScheduledLocalDate;
        public DateTime StartedAt => this.Model.StartedAt;
        public DateTime? CompletedAt => this.Model.CompletedAt;
        public int SourceRecordsProcessed => this.Model.SourceRecordsProcessed;
        public int UniqueItemLocationsSelected => this.Model.UniqueItemLocationsSelected;
        public int CountOrdersCreated => this.Model.CountOrdersCreated;
        public int CountRowsCreated => this.Model.CountRowsCreated;
        /// <summary>
        /// A missing list counts as zero, the same as an empty one.
        /// </summary>
        public int SkippedCount => this.Model.SkippedRecords?.Count ?? 0;
        public int WarningCount => this.Model.Warnings?.Count ?? 0;
        public string ErrorMessage => this.Model.ErrorMessage;
        /// <summary>
        /// Depends only on the message text, not on the status, so whitespace alone does not count
        /// as an error.
        /// </summary>
        public bool HasError => !string.IsNullOrWhiteSpace(this.Model.ErrorMessage);
        /// <summary>
        /// A run that completed with errors is also treated as failed, whether or not it has an
        /// error message.
        /// </summary>
        public bool IsFailed => this.Model.Status == InventoryCountRunStatus.Failed
                                || this.Model.Status == InventoryCountRunStatus.CompletedWithErrors;
    }
}
