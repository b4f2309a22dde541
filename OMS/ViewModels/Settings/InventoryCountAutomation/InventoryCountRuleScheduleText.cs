/*
 * Builds a schedule sentence from a frequency, a run time and a day. The weekday name comes from
 * the current culture, and the time uses the `h:mm tt` format. When weekly or monthly has no day,
 * the sentence ends with a prompt to choose one. An unrecognized frequency gives null.
 */
using OMS.Shared.Common.Enums.InventoryCount;
using System;
using System.Globalization;

namespace OMS.ViewModels.Settings.InventoryCountAutomation
{
    // Sentence for when a rule runs. Day-of-week is stored as 1..7, one above
    // DayOfWeek's index, and day-of-month as 1..31.
    public class InventoryCountRuleScheduleText
    {
        public string Describe(InventoryCountRuleFrequency frequency, TimeSpan? runTime, int? dayOfWeek,
                               int? dayOfMonth)
        {
            // The time phrase is built once and used by every branch. A null time becomes
            // midnight, and 14:30 shows as 2:30 followed by the culture's PM designator.
            var at = " at " + this.At(runTime);

            switch (frequency)
            {
                case InventoryCountRuleFrequency.Daily:
                    return "Runs daily" + at;

                case InventoryCountRuleFrequency.Weekly:
                    return dayOfWeek.HasValue
                        ? "Runs every " + this.DayName(dayOfWeek.Value) + at
                        : "Runs weekly" + at + " - choose a day of the week";

                case InventoryCountRuleFrequency.Monthly:
                    return dayOfMonth.HasValue
                        ? $"Runs on day {dayOfMonth.Value} of every month{at}"
                        : "Runs monthly" + at + " - choose a day of the month";

                default:
                    return null;
            }
        }

        public string DayName(int storedDayOfWeek)
        {
            // Values outside 1..7 return null instead of throwing on the enum cast.
            if (storedDayOfWeek < 1 || storedDayOfWeek > 7)
                return null;

            // A stored 1 maps to `DayOfWeek` 0, which is Sunday, and a stored 7 maps to Saturday.
            return CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(
                (DayOfWeek)(storedDayOfWeek - 1));
        }

        /// <summary>
        /// The time is added to today's date only so that a `DateTime` format can be applied. Only
        /// the time appears in the output.
        /// </summary>
        private string At(TimeSpan? runTime)
            => DateTime.Today.Add(runTime ?? TimeSpan.Zero)
                   .ToString("h:mm tt", CultureInfo.CurrentCulture);
    }
}
