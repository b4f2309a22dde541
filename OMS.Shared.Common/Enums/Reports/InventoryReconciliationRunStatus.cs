/*
 * Tracks the status of an inventory reconciliation run, with matching Description and Name text on
 * each value.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Reports
{
    public enum InventoryReconciliationRunStatus
    {
        [Description("None"), Attributes.Name("None")]
        None = 0,
        [Description("Queued"), Attributes.Name("Queued")]
        Queued = 1,
        [Description("Running"), Attributes.Name("Running")]
        Running = 2,
        [Description("Completed"), Attributes.Name("Completed")]
        Completed = 3,
        [Description("Failed"), Attributes.Name("Failed")]
        Failed = 4,
        [Description("Canceled"), Attributes.Name("Canceled")]
        Canceled = 5,
        /// <summary>
        /// Uploading is numbered 6, after Canceled, so numeric comparisons rank it above every
        /// other status.
        /// </summary>
        [Description("Uploading"), Attributes.Name("Uploading")]
        Uploading = 6
    }
}
