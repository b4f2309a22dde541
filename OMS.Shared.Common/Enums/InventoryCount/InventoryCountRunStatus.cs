/*
 * Outcome values for one run, each with a Description; the first seven also give a Name and a
 * StatusColor for display.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.InventoryCount
{
    public enum InventoryCountRunStatus
    {
        [Name("")]
        [Description("")]
        [StatusColor("#757575")]
        None = 0,

        /// <summary>
        /// Running is 1 here but 0 in InventoryCountOccurrenceClaimState, so a value cannot be
        /// carried between the two enums by its number.
        /// </summary>
        [Name("Running")]
        [Description("Running")]
        [StatusColor("#2196F3")]
        Running = 1,

        [Name("Completed")]
        [Description("Completed")]
        [StatusColor("#4CAF50")]
        Completed = 2,

        [Name("Completed With Errors")]
        [Description("Completed With Errors")]
        [StatusColor("#F57C00")]
        CompletedWithErrors = 3,

        [Name("Failed")]
        [Description("Failed")]
        [StatusColor("#F44336")]
        Failed = 4,

        /// <summary>
        /// Refused shares the grey #757575 with None, and CompletedWithErrors and Interrupted share
        /// the orange #F57C00; NotRun and Skipped carry no color.
        /// </summary>
        [Name("Refused")]
        [Description("Refused")]
        [StatusColor("#757575")]
        Refused = 5,

        [Name("Interrupted")]
        [Description("Interrupted")]
        [StatusColor("#F57C00")]
        Interrupted = 6,

        [Description("Not Run")]
        NotRun = 7,
        [Description("Skipped")]
        Skipped = 8,
    }
}
