using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.InventoryCount
{
    public enum InventoryCountRunTrigger
    {
        /// <summary>
        /// Zero means no trigger recorded.
        /// </summary>
        [Name("")]
        [Description("")]
        None = 0,
        [Name("Scheduled")]
        [Description("Scheduled")]
        Scheduled = 1,
        /// <summary>
        /// Manual is a run started by hand, while ManualPreparation is a scheduled count prepared
        /// early.
        /// </summary>
        [Name("Manual")]
        [Description("Manual")]
        Manual = 2,
        /// <summary>
        /// A person has prepared a SCHEDULED COUNT by hand before its own run
        /// time.
        /// </summary>
        [Name("Prepared by hand")]
        [Description("Somebody prepared this scheduled count before its own run time.")]
        ManualPreparation = 3
    }
}
