/*
 * Date period types for the dashboard, each with a display description.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Dashboard;

public enum DashboardDateType
{
    [Description("Day")]
    Day = 0,

    [Description("Week")]
    Week = 1,

    [Description("Month")]
    Month = 2,

    [Description("Quarter")]
    Quarter = 3,

    [Description("Year")]
    Year = 4,



    /// <summary>
    /// Values 5 to 7 are unassigned. FiscalYearToDate restarts the numbering at 8, and later
    /// members count up to 13.
    /// </summary>
    [Description("Fiscal Year To Date")]
    FiscalYearToDate = 8,

    [Description("Global Business Date")]
    GlobalBusinessDate = 9,

    [Description("Last Year")]
    LastYear = 10,

    [Description("Periods In Week From Beginning Month")]
    PeriodsInWeekFromBeginningMonth = 11,

    [Description("Previous Fiscal Year")]
    PreviousFiscalYear = 12,

    [Description("Quarter By Date")]
    QuarterByDate = 13,
}
