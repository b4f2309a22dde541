using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Dashboard;

/// <summary>
/// Ordered from shortest to longest period; this is the first argument type used by
/// DashboardDateRangeType.
/// </summary>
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

    // Read by the code, not declared in the first commit: values continue after the highest.
    [Description("Yearly")]
    Yearly = 5,
}
