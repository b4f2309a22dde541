/*
 * Weekdays with display names, plus None.
 */
namespace OMS.Shared.Common.Enums
{
    using OMS.Shared.Common.Attributes;
    public enum CustomDayOfWeek
    {
        /// <summary>
        /// None is -1, outside the 0 to 6 range that Sunday through Saturday share with
        /// System.DayOfWeek.
        /// </summary>
        [Name("  ")]
        None = -1,
        [Name("Sunday")]
        Sunday = 0,
        [Name("Monday")]
        Monday = 1,
        [Name("Tuesday")]
        Tuesday = 2,
        [Name("Wednesday")]
        Wednesday = 3,
        [Name("Thursday")]
        Thursday = 4,
        [Name("Friday")]
        Friday = 5,
        [Name("Saturday")]
        Saturday = 6
    }
}
