/*
 * Chooses whether a recurring order falls on a specific day of the month or on the first day.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder
{
    public enum RecurringMonthDayType
    {
        [Description("Specific day of the month")]
        SpecificDay = 0,
        [Description("First day of the month")]
        FirstDay = 1
    }
}
