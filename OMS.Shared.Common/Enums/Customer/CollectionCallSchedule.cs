/*
 * Schedules for collection calls with display descriptions. None has an empty description.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Customer;

public enum CollectionCallSchedule
{
    [Description("")]
    None = 0,

    /// <summary>
    /// Values 1 to 5 are weekly, Monday through Friday. Values 6 to 8 are monthly rules tied to the
    /// first or last Monday or the first business day.
    /// </summary>
    [Description("Every Monday")]
    EveryMonday = 1,

    [Description("Every Tuesday")]
    EveryTuesday = 2,

    [Description("Every Wednesday")]
    EveryWednesday = 3,

    [Description("Every Thursday")]
    EveryThursday = 4,

    [Description("Every Friday")]
    EveryFriday = 5,

    [Description("First Monday of the Month")]
    FirstMondayOfMonth = 6,

    [Description("Last Monday of the Month")]
    LastMondayOfMonth = 7,

    [Description("First Business Day of the Month")]
    FirstBusinessDayOfMonth = 8,
}
