/*
 * Status values for one count row, each with a Description for display; the first five also carry
 * a StatusColor hex code.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.InventoryCount
{
    public enum InventoryCountItemStatus
    {
        [Description("")]
        [StatusColor("#757575")]
        None = 0,

        [Description("Counted")]
        [StatusColor("#2196F3")]
        Counted = 1,

        [Description("Adjusted")]
        [StatusColor("#4CAF50")]
        Adjusted = 2,

        /// <summary>
        /// NeedsLocation is the only member shown in red #F44336. None and NotFound share the grey
        /// #757575, and Counted is blue #2196F3.
        /// </summary>
        [Description("Needs Location")]
        [StatusColor("#F44336")]
        NeedsLocation = 3,

        [Description("Not Found")]
        [StatusColor("#757575")]
        NotFound = 4,

        /// <summary>
        /// Done through Open carry only a Description and no StatusColor, and their numbers are
        /// explicit, starting at 7.
        /// </summary>
        [Description("Done")]
        Done = 7,
        [Description("Error")]
        Error = 8,
        [Description("Skipped")]
        Skipped = 9,
        [Description("Pending")]
        Pending = 10,
        [Description("Count Given")]
        CountGiven = 11,
        [Description("Find More")]
        FindMore = 12,
        [Description("Completed")]
        Completed = 13,
        [Description("Open")]
        Open = 14,
    }
}
