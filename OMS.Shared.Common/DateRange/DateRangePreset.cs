/*
 * Lists date range presets, each tagged with a Description attribute holding its display text. The
 * values are explicit, from 0 for None to 13 for AllTime, so each member's number stays fixed even
 * if members are reordered.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.DateRange
{
    public enum DateRangePreset
    {
        [Description("None")]
        None = 0,
        [Description("Today")]
        Today = 1,
        [Description("Yesterday")]
        Yesterday = 2,
        [Description("This Week")]
        ThisWeek = 3,
        [Description("This Month")]
        ThisMonth = 4,
        [Description("This Quarter")]
        ThisQuarter = 5,
        [Description("This Year")]
        ThisYear = 6,
        [Description("Last Week")]
        LastWeek = 7,
        [Description("Last Month")]
        LastMonth = 8,
        [Description("Last Quarter")]
        LastQuarter = 9,
        [Description("Last Year")]
        LastYear = 10,
        [Description("Last 30")]
        Last30 = 11,        
        /// <summary>
        /// Tomorrow takes 12, after Last30, so numeric order does not follow calendar order.
        /// </summary>
        [Description("Tomorrow")]
        Tomorrow = 12,

        [Description("All Time")]
        AllTime = 13,
    }
}
