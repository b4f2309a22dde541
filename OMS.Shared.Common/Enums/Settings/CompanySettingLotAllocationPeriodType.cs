/*
 * Time unit for the lot allocation period setting, from Day (0) to Year (3).
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Settings;

public enum CompanySettingLotAllocationPeriodType
{
    [Description("Day")]
    Day = 0,

    [Description("Week")]
    Week = 1,

    [Description("Month")]
    Month = 2,

    [Description("Year")]
    Year = 3,
}
