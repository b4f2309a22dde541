/*
 * Builds an English sentence saying when an inventory count schedule runs. Describe joins the run
 * time from At, the repeat pattern from Pattern, which hands active-day cases to EveryNPhrase and
 * ActiveDayPhrase, and an optional sentence from ExcludedDaysSentence naming the weekdays left
 * out. Day names and the time format follow the current culture, while day order is fixed
 * Monday-first by _weekInOrder. An incomplete schedule still gets text, with a prompt in place of
 * the missing value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using OMS.Shared.Common.Enums.InventoryCount;
using OMS.Shared.Common.Models.InventoryCount;

namespace OMS.Shared.Common.Helpers
{
    /// <summary>
    /// Turns a stored run pattern into a sentence.
    /// </summary>
    public class InventoryCountScheduleText
    {
        // <summary>
        // The schedule's English meaning.
        // </summary>
        public string Describe(InventoryCountScheduleDefinition schedule)
        {
            if (schedule == null || schedule.Repeat == InventoryCountScheduleRepeat.Never)
            {
                return "Does not run automatically. Counts can still be prepared by hand.";
            }

            // Under an English culture, a 6:00 run on Monday to Friday reads "Runs at 6:00 AM
            // every Monday through Friday. Saturday and Sunday are skipped."
            string when = "Runs at " + At(schedule.RunTime) + " " + Pattern(schedule) + ".";
            string skipped = ExcludedDaysSentence(schedule);

            return string.IsNullOrEmpty(skipped) ? when : when + " " + skipped;
        }

        private string Pattern(InventoryCountScheduleDefinition schedule)
        {
            switch (schedule.Repeat)
            {
                case InventoryCountScheduleRepeat.EveryActiveDay:
                    return "every " + ActiveDayPhrase(schedule);

                case InventoryCountScheduleRepeat.EveryNActiveDays:
                    return EveryNPhrase(schedule);

                case InventoryCountScheduleRepeat.Weekly:
                    return schedule.RunDayOfWeek.HasValue
                        ? "every " + DayName(schedule.RunDayOfWeek.Value)
                        : "weekly - choose which day of the week";

                case InventoryCountScheduleRepeat.Monthly:
                    return schedule.RunDayOfMonth.HasValue
                        ? "on day " + schedule.RunDayOfMonth.Value + " of every month"
                        : "monthly - choose which day of the month";

                default:
                    return "on a schedule nobody has chosen yet";
            }
        }

        private string EveryNPhrase(InventoryCountScheduleDefinition schedule)
        {
            // A missing interval becomes 0, and 0 or 1 read as every active day, matching the
            // validator, which asks for a start date only when the interval is above one.
            var interval = schedule.ActiveDayInterval ?? 0;

            if (interval <= 1)
            {
                return "every " + ActiveDayPhrase(schedule);
            }

            // For interval 3 this gives "every third selected counting day", followed by the start
            // date in day-month-year form, or by a prompt for it.
            var phrase = "every " + Ordinal(interval) + " selected counting day";

            return schedule.StartDate.HasValue
                ? phrase + ", starting " + schedule.StartDate.Value.ToString("d MMMM yyyy", CultureInfo.CurrentCulture)
                : phrase + " - choose the day to count from";
        }

        // <summary>
        // Which days count, in words. None or all seven read as "day"; a run of
        // consecutive days reads as "first through last".
        // </summary>
        private string ActiveDayPhrase(InventoryCountScheduleDefinition schedule)
        {
            var selected = SelectedDays(schedule);

            // No selection and all seven days both mean every calendar day, so either reads as the
            // bare word "day".
            if (selected.Count == 0 || selected.Count == 7)
            {
                return "day";
            }

            if (selected.Count == 1)
            {
                return DayName(selected[0]);
            }

            // Positions are Monday-first and sorted; they form a run when last minus first equals
            // count minus one. Monday to Wednesday gives 0,1,2, a run; Saturday, Sunday and Monday
            // give 0,5,6, so they are listed as "Monday, Saturday, Sunday".
            var ordered = selected.Select(x => _weekInOrder.IndexOf(x))
                                  .OrderBy(x => x)
                                  .ToList();

            bool run = ordered.Last() - ordered.First() == ordered.Count - 1;

            return run
                ? DayName(_weekInOrder[ordered.First()]) + " through " + DayName(_weekInOrder[ordered.Last()])
                : string.Join(", ", ordered.Select(x => DayName(_weekInOrder[x])));
        }

        // <summary>
        // A run pattern that quietly skips a day looks like a bug. Name it.
        // </summary>
        private string ExcludedDaysSentence(InventoryCountScheduleDefinition schedule)
        {
            var selected = SelectedDays(schedule);

            if (selected.Count == 0 || selected.Count == 7)
            {
                return string.Empty;
            }

            // Weekly and monthly patterns name their own day, so the counting-day selection is not
            // reported for them.
            if (schedule.Repeat != InventoryCountScheduleRepeat.EveryActiveDay
                && schedule.Repeat != InventoryCountScheduleRepeat.EveryNActiveDays)
            {
                return string.Empty;
            }

            var excluded = _weekInOrder.Where(x => !selected.Contains(x)).ToList();

            if (excluded.Count == 0)
            {
                return string.Empty;
            }

            var names = excluded.Select(DayName).ToList();

            // Three skipped days read "Tuesday, Thursday and Saturday", and the verb then agrees
            // with the count.
            string joined = names.Count == 1
                ? names[0]
                : string.Join(", ", names.Take(names.Count - 1)) + " and " + names.Last();

            return joined + (excluded.Count == 1 ? " is skipped." : " are skipped.");
        }

        private IList<DayOfWeek> SelectedDays(InventoryCountScheduleDefinition schedule)
        {
            // Duplicates are dropped because the checks against 0 and 7 and the run test in
            // ActiveDayPhrase count each day once.
            return schedule.ActiveWeekdays == null
                ? new List<DayOfWeek>()
                : schedule.ActiveWeekdays.Distinct().ToList();
        }

        private string DayName(DayOfWeek day)
        {
            return CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(day);
        }

        private string Ordinal(int interval)
        {
            // Two to seven get words; any other value gets digits plus "th", so 10 gives "10th".
            switch (interval)
            {
                case 2: return "second";
                case 3: return "third";
                case 4: return "fourth";
                case 5: return "fifth";
                case 6: return "sixth";
                case 7: return "seventh";
                default: return interval + "th";
            }
        }

        private string At(TimeSpan? runTime)
        {
            // Today's date only carries the time so it can be formatted; a missing time reads as
            // midnight, and 14:30 gives "2:30 PM" under an English culture.
            var clock = DateTime.Today.Add(runTime ?? TimeSpan.Zero);

            return clock.ToString("h:mm tt", CultureInfo.CurrentCulture);
        }

        private readonly IList<DayOfWeek> _weekInOrder = new List<DayOfWeek>
        {
            DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday,
            DayOfWeek.Friday, DayOfWeek.Saturday, DayOfWeek.Sunday
        };
    }
}
