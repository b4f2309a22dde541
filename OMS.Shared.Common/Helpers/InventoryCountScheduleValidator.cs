using System.Collections.Generic;
using OMS.Shared.Common.Enums.InventoryCount;
using OMS.Shared.Common.Models.InventoryCount;

namespace OMS.Shared.Common.Helpers
{
    /// <summary>
    /// Catches a schedule that can never run before anything tries: "Every active
    /// day" with no counting days leaves nowhere to run. A pattern that cannot
    /// run should be refused, not stored.
    /// </summary>
    public class InventoryCountScheduleValidator
    {
        // <summary>
        // Returns the reason a schedule cannot be saved, or null when it can.
        // </summary>
        public string Validate(InventoryCountScheduleDefinition schedule)
        {
            // A null or never-repeating schedule has nothing to check and is always accepted.
            if (schedule == null || schedule.Repeat == InventoryCountScheduleRepeat.Never)
            {
                return null;
            }

            switch (schedule.Repeat)
            {
                case InventoryCountScheduleRepeat.EveryActiveDay:
                case InventoryCountScheduleRepeat.EveryNActiveDays:
                    return ActiveDayProblem(schedule);

                case InventoryCountScheduleRepeat.Weekly:
                    return schedule.RunDayOfWeek.HasValue
                        ? null
                        : "Choose which day of the week this runs on.";

                case InventoryCountScheduleRepeat.Monthly:
                    return schedule.RunDayOfMonth.HasValue
                        ? null
                        : "Choose which day of the month this runs on.";

                // Unknown repeat values are accepted rather than refused.
                default:
                    return null;
            }
        }

        /// <summary>
        /// An empty list and a null list are both refused here.
        /// </summary>
        private string ActiveDayProblem(InventoryCountScheduleDefinition schedule)
        {
            var selected = schedule.ActiveWeekdays ?? new List<System.DayOfWeek>();

            // Duplicates still count, so any non-empty list passes this check.
            if (selected.Count == 0)
            {
                return "Select at least one day this warehouse counts on.";
            }

            // An interval of one - or none - is just "every active day", which needs
            // no anchor at all. Only a real interval has to know where it begins
            // counting, because nothing else tells it.
            if (schedule.Repeat == InventoryCountScheduleRepeat.EveryNActiveDays
                && (schedule.ActiveDayInterval ?? 0) > 1
                && !schedule.StartDate.HasValue)
            {
                return "Choose the day to count from.";
            }

            return null;
        }

        // <summary>
        // Whether the pattern depends on the selected counting days.
        // </summary>
        public bool UsesActiveWeekdays(InventoryCountScheduleRepeat repeat)
        {
            // Keep this list the same as the active-day cases in Validate and in the schedule
            // text.
            return repeat == InventoryCountScheduleRepeat.EveryActiveDay
                || repeat == InventoryCountScheduleRepeat.EveryNActiveDays;
        }
    }
}
