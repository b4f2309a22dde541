/*
 * Why a scheduled day was not counted: its weekday is not an active counting day, or its date is
 * on the skip list; None, the zero value, has empty text.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.InventoryCount
{
    public enum InventoryCountScheduleSkipReason
    {
        [Name("")]
        [Description("")]
        None = 0,

        [Name("The warehouse does not count on that weekday")]
        [Description("The weekday is not one of the active counting days for this program.")]
        InactiveWeekday = 1,

        [Name("That date is on the skip list")]
        [Description("The date was added to the list of days to skip, such as a holiday or a full stock-take.")]
        SkippedDate = 2
    }
}
