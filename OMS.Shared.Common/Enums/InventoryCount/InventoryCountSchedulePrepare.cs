using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.InventoryCount
{
    /// <summary>
    /// Whether the scheduled run creates today's sheets or the next counting day's.
    /// </summary>
    public enum InventoryCountSchedulePrepare
    {
        /// <summary>
        /// TodaysCount is zero, so an unset value makes the run create sheets for its own day.
        /// </summary>
        [Name("Today's count")]
        [Description("The run creates the sheets for the day it runs on.")]
        TodaysCount = 0,

        [Name("The next active counting day")]
        [Description("The run creates the sheets for the next day the warehouse counts, so they are ready in advance.")]
        NextActiveCountingDay = 1
    }
}
