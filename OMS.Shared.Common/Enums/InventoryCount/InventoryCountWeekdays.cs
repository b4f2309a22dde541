using System;
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.InventoryCount
{
    /// <summary>
    /// The days of the week a program is allowed to count on.
    /// 
    /// Stored as an int, so a program can allow several days at once. ZERO means
    /// no restriction at all - the program counts on any day.
    /// </summary>
    [Flags]
    public enum InventoryCountWeekdays
    {
        /// <summary>
        /// Testing an empty mask with HasFlag always returns true, so check for zero before testing
        /// flags. Monday and Friday together are 2 plus 32, which is 34.
        /// </summary>
        [Name("Every day")]
        [Description("No weekday restriction - the program counts on any day.")]
        None = 0,

        /// <summary>
        /// Bits run from Sunday at 1 to Saturday at 64, in the same order as the DayOfWeek values
        /// from 0 to 6.
        /// </summary>
        [Name("Sunday")]
        [Description("Sunday")]
        Sunday = 1,

        [Name("Monday")]
        [Description("Monday")]
        Monday = 2,

        [Name("Tuesday")]
        [Description("Tuesday")]
        Tuesday = 4,

        [Name("Wednesday")]
        [Description("Wednesday")]
        Wednesday = 8,

        [Name("Thursday")]
        [Description("Thursday")]
        Thursday = 16,

        [Name("Friday")]
        [Description("Friday")]
        Friday = 32,

        [Name("Saturday")]
        [Description("Saturday")]
        Saturday = 64
    }
}
