/*
 * Units for reminder offsets, numbered from Minutes (0) to Months (4) by declaration order; the
 * Descriptions hold singular unit names.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.UserTask;

public enum ReminderTimeUnit
{
    [Description("Minute")]
    Minutes,
    [Description("Hour")]
    Hours,
    [Description("Day")]
    Days,
    [Description("Week")]
    Weeks,
    [Description("Month")]
    Months
}
