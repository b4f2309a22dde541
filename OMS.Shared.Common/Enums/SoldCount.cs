/*
 * Thresholds for how many times something was sold. OneTime, ThreeTimes, FiveTimes and TenTimes
 * have values equal to their counts, for example ThreeTimes is 3.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    public enum SoldCount
    {
        [Name("")]
        [Description("")]
        None = 0,
        [Name("1 time")]
        [Description("1 time")]
        OneTime = 1,
        [Name("3 times")]
        [Description("3 times")]
        ThreeTimes = 3,
        [Name("5 times")]
        [Description("5 times")]
        FiveTimes = 5,
        [Name("10 times")]
        [Description("10 times")]
        TenTimes = 10,
        /// <summary>
        /// From here values 11 to 14 are markers, not counts, so numeric comparisons against them
        /// do not mean sales counts.
        /// </summary>
        [Name("Unknown")]
        [Description("Unknown")]
        Unknown = 11,
        [Name("All")]
        [Description("All")]
        All = 12,
        [Name("Default")]
        [Description("Default")]
        Default = 13,
        /// <summary>
        /// The only member with a Description but no Name.
        /// </summary>
        [Description("One Plus")]
        OnePlus = 14,
    }
}
