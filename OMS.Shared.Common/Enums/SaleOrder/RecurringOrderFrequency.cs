/*
 * Sets how often a recurring order repeats; Weekly is 0, so an unset field reads as weekly.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder
{
    public enum RecurringOrderFrequency
    {
        [Description("Weekly")]
        Weekly = 0,
        [Description("Biweekly")]
        Biweekly = 1,
        [Description("Monthly")]
        Monthly = 2
    }
}
