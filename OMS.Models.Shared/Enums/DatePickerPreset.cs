/*
 * Quick date choices for a date picker; None is 0 and is the default.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums;

public enum DatePickerPreset
{
    [Description("None")] None,
    [Description("Today")] Today,
    [Description("Yesterday")] Yesterday,
    [Description("Tomorrow")] Tomorrow,
    [Description("Day after Tomorrow")] DayAfterTomorrow
}
