/*
 * Orders a list of preset day options relative to the current local day. The extension first
 * removes from the caller's list the weekday preset that duplicates Today and the one that
 * duplicates Tomorrow. It then returns a new list sorted so that Today, Tomorrow and
 * DayAfterTomorrow come first, followed by the weekdays in order starting after today, placed
 * after every non-weekday preset. The removals and the sort each read DateTime.Now, so the result
 * depends on the machine's local clock.
 */
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Enums;

namespace OMS.Shared.Common.Helpers;

public static class PresetTimeHelper
{
    /// <summary>
    /// Null input yields a new empty list. Otherwise the passed list itself is changed by the
    /// removals, while the sorted result is a separate list.
    /// </summary>
    public static IList<IPresetDaySettingModel> FilterRedurantAndSort(this IList<IPresetDaySettingModel> presetDays)
    {
        if (presetDays == null)
            return new List<IPresetDaySettingModel>();

        // Currently, the first option could be Today or Tomorrow.
        RemoveByToday(presetDays, DateTime.Now.DayOfWeek);
        // A removal happens only when the matching Today or Tomorrow preset exists, so a list
        // without them keeps all seven weekdays.
        RemoveByTomorrow(presetDays, DateTime.Now.DayOfWeek);

        // Custom days are typically setting to the first.
        var customTypesCount = presetDays.Count(x => x.Type != PresetDayType.Sunday && x.Type != PresetDayType.Monday && x.Type != PresetDayType.Tuesday && x.Type != PresetDayType.Wednesday && x.Type != PresetDayType.Thursday && x.Type != PresetDayType.Friday && x.Type != PresetDayType.Saturday);
        // The modulus is the number of days in a week, whatever the list holds.
        var length = 7;
        var todayOfWeek = (int)DateTime.Now.DayOfWeek;

        // On a Wednesday with Today, Tomorrow and all seven weekdays, Wednesday and Thursday are
        // removed and the non-weekday count is 2. The keys come out Today 0, Tomorrow 1, Friday 4,
        // Saturday 5, Sunday 6, Monday 7, Tuesday 8. OrderBy is stable, so presets with equal keys
        // keep their list order.
        return presetDays.OrderBy(x =>
        {
            if (x.Type == PresetDayType.Today)
                return 0;
            if (x.Type == PresetDayType.Tomorrow)
                return 1;
            if (x.Type == PresetDayType.DayAfterTomorrow)
                return 2;

            // The gap from today
            var day = (int)GetDayOfWeek(x.Type);
            // With Sunday as 7, the key for Sunday seen from a Saturday is (7-6+7)%7 = 1 plus the
            // non-weekday count, which places it right after today.
            if (x.Type == PresetDayType.Sunday)
            {
                day += 7; // Use extended calendar.
            }

            // The offset from today wraps by the week length and is shifted past the custom
            // presets; with 7 presets on Wednesday and no customs, Friday gives (5-3+7)%7 = 2.
            return (day - todayOfWeek + length) % length + customTypesCount;
        }).ToList();
    }

    /// <summary>
    /// Drops the weekday preset equal to the given weekday, but only when a Today preset is
    /// present; only the first match of each is looked up.
    /// </summary>
    private static void RemoveByToday(ICollection<IPresetDaySettingModel> presetDays, DayOfWeek day)
    {
        var todayPreset = presetDays.FirstOrDefault(x => x.Type == PresetDayType.Today);
        if (todayPreset != null)
        {
            IPresetDaySettingModel removed;
            switch (day)
            {
                case DayOfWeek.Sunday:
                    removed = presetDays.FirstOrDefault(x => x.Type == PresetDayType.Sunday);
                    break;
                case DayOfWeek.Monday:
                    removed = presetDays.FirstOrDefault(x => x.Type == PresetDayType.Monday);
                    break;
                case DayOfWeek.Tuesday:
                    removed = presetDays.FirstOrDefault(x => x.Type == PresetDayType.Tuesday);
                    break;
                case DayOfWeek.Wednesday:
                    removed = presetDays.FirstOrDefault(x => x.Type == PresetDayType.Wednesday);
                    break;
                case DayOfWeek.Thursday:
                    removed = presetDays.FirstOrDefault(x => x.Type == PresetDayType.Thursday);
                    break;
                case DayOfWeek.Friday:
                    removed = presetDays.FirstOrDefault(x => x.Type == PresetDayType.Friday);
                    break;
                case DayOfWeek.Saturday:
                    removed = presetDays.FirstOrDefault(x => x.Type == PresetDayType.Saturday);
                    break;
                default:
                    // DateTime.DayOfWeek only yields Sunday through Saturday, so this branch is
                    // not reached from FilterRedurantAndSort.
                    throw new ArgumentOutOfRangeException(nameof(day), day, null);
            }
            presetDays.Remove(removed);
        }
    }

    /// <summary>
    /// Same as RemoveByToday, but triggered by a Tomorrow preset; it removes the weekday after the
    /// given day, and Saturday wraps to Sunday.
    /// </summary>
    private static void RemoveByTomorrow(ICollection<IPresetDaySettingModel> presetDays, DayOfWeek day)
    {
        var todayPreset = presetDays.FirstOrDefault(x => x.Type == PresetDayType.Tomorrow);
        if (todayPreset != null)
        {
            IPresetDaySettingModel removed;
            switch (day)
            {
                case DayOfWeek.Sunday:
                    removed = presetDays.FirstOrDefault(x => x.Type == PresetDayType.Monday);
                    break;
                case DayOfWeek.Monday:
                    removed = presetDays.FirstOrDefault(x => x.Type == PresetDayType.Tuesday);
                    break;
                case DayOfWeek.Tuesday:
                    removed = presetDays.FirstOrDefault(x => x.Type == PresetDayType.Wednesday);
                    break;
                case DayOfWeek.Wednesday:
                    removed = presetDays.FirstOrDefault(x => x.Type == PresetDayType.Thursday);
                    break;
                case DayOfWeek.Thursday:
                    removed = presetDays.FirstOrDefault(x => x.Type == PresetDayType.Friday);
                    break;
                case DayOfWeek.Friday:
                    removed = presetDays.FirstOrDefault(x => x.Type == PresetDayType.Saturday);
                    break;
                case DayOfWeek.Saturday:
                    removed = presetDays.FirstOrDefault(x => x.Type == PresetDayType.Sunday);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(day), day, null);
            }
            presetDays.Remove(removed);
        }
    }

    /// <summary>
    /// Maps a preset to its DayOfWeek. The sort reaches it only for weekday presets, because Today,
    /// Tomorrow and DayAfterTomorrow return their keys first. Any other preset type throws.
    /// </summary>
    private static DayOfWeek GetDayOfWeek(PresetDayType day)
    {
        switch (day)
        {
            case PresetDayType.Today:
                return DateTime.Now.DayOfWeek;
            case PresetDayType.Tomorrow:
                return DateTime.Now.DayOfWeek + 1;
            case PresetDayType.DayAfterTomorrow:
                return DateTime.Now.DayOfWeek + 2;
            case PresetDayType.Sunday:
                return DayOfWeek.Sunday;
            case PresetDayType.Monday:
                return DayOfWeek.Monday;
            case PresetDayType.Tuesday:
                return DayOfWeek.Tuesday;
            case PresetDayType.Wednesday:
                return DayOfWeek.Wednesday;
            case PresetDayType.Thursday:
                return DayOfWeek.Thursday;
            case PresetDayType.Friday:
                return DayOfWeek.Friday;
            case PresetDayType.Saturday:
                return DayOfWeek.Saturday;
            default:
                throw new ArgumentOutOfRangeException(nameof(day), day, null);
        }
    }
}
