/*
 * Repeat patterns for a program's own schedule; EveryActiveDay is the zero value, so an unset
 * repeat reads as every active day.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.InventoryCount
{
    /// <summary>
    /// How often a program's own schedule repeats.
    /// </summary>
    public enum InventoryCountScheduleRepeat
    {
        [Name("Every active day")]
        [Description("Runs on every day the warehouse counts.")]
        EveryActiveDay = 0,

        [Name("Every N active days")]
        [Description("Counts only the days the warehouse actually counts, so excluded days do not advance the pattern.")]
        EveryNActiveDays = 1,

        /// <summary>
        /// Weekly (2) and Monthly (3) have the same numbers as in InventoryCountRuleFrequency, but
        /// Daily is 5 here and 1 there, so the two enums do not line up by number.
        /// </summary>
        [Name("Weekly")]
        [Description("Runs once a week on the chosen weekday.")]
        Weekly = 2,

        [Name("Monthly")]
        [Description("Runs once a month on the chosen day.")]
        Monthly = 3,

        [Name("No schedule")]
        [Description("This program has no schedule and will not run on its own.")]
        Never = 4,

        [Description("Daily")]
        Daily = 5,
        [Description("On Demand")]
        OnDemand = 7,
    }
}
