/*
 * Preset day choices: the weekdays Sunday to Saturday, numbered 0 to 6 like System.DayOfWeek, then
 * Today, Tomorrow and DayAfterTomorrow.
 */
namespace OMS.Shared.Common.Models.Enums;

public enum PresetDayType
{
    Sunday,
    Monday,
    Tuesday,
    Wednesday,
    Thursday,
    Friday,
    Saturday,
    Today,
    Tomorrow,
    DayAfterTomorrow
}
