/*
 * Maps date-picker presets to concrete dates relative to today and back again. GetPresetValues
 * builds the four preset-date pairs fresh on each call, and both lookups search that list, so
 * their results follow the current day.
 */
using OMS.Models.Shared.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Utils.Helpers
{
    public class DatePickerPresetHelper
    {
        /// <summary>
        /// Every DatePickerPreset member except None.
        /// </summary>
        public static List<DatePickerPreset> GetValues()
        {
            return Enum.GetValues(typeof(DatePickerPreset)).OfType<DatePickerPreset>().Where(x => x != DatePickerPreset.None).ToList();
        }

        public static IList<KeyValuePair<DatePickerPreset, DateTime>> GetPresetValues()
        {
            var list = new List<KeyValuePair<DatePickerPreset, DateTime>>();
            // DateTime.Today is midnight of the local date, so none of these values carries a time
            // of day.
            DateTime today = DateTime.Today;
            list.Add(new KeyValuePair<DatePickerPreset, DateTime>(DatePickerPreset.Today, today));
            var yesterday = today.AddDays(-1).Date;
            list.Add(new KeyValuePair<DatePickerPreset, DateTime>(DatePickerPreset.Yesterday, yesterday));
            var tomorrow = today.AddDays(1).Date;
            list.Add(new KeyValuePair<DatePickerPreset, DateTime>(DatePickerPreset.Tomorrow, tomorrow));
            var dayAfterTomorrow = today.AddDays(2).Date;
            list.Add(new KeyValuePair<DatePickerPreset, DateTime>(DatePickerPreset.DayAfterTomorrow, dayAfterTomorrow));

            return list;
        }

        /// <summary>
        /// Presets outside the four built above, such as None, give null.
        /// </summary>
        public static DateTime? GetDateByPreset(DatePickerPreset preset)
        {
            IList<KeyValuePair<DatePickerPreset, DateTime>> list = GetPresetValues();
            if (list.Any(x => x.Key == preset))
            {
                return list.First(x => x.Key == preset).Value;
            }

            return null;
        }

        /// <summary>
        /// Only exact values match: a date with a time of day, for example today at 14:30, or a
        /// null date gives None.
        /// </summary>
        public static DatePickerPreset GetPresetByDate(DateTime? date)
        {
            IList<KeyValuePair<DatePickerPreset, DateTime>> list = GetPresetValues();
            if (list.Any(x => x.Value == date))
            {
                return list.First(x => x.Value == date).Key;
            }

            return DatePickerPreset.None;
        }
    }
}
