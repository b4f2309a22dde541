/*
 * Time unit for automation schedules: hour, day or week, valued 0 to 2.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.Automation;

public enum AutomationScheduleUnit
{
    [Name("Hour")]
    [Description("Hour")]
    Hour,
    [Name("Day")]
    [Description("Day")]
    Day,
    [Name("Week")]
    [Description("Week")]
    Week
}
