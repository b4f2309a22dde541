/*
 * Repeat intervals for a payment arrangement, with Weekly as the zero default.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PaymentArrangements
{
    public enum PaymentArrangementFrequency
    {
        [Description("Weekly")]
        Weekly = 0,
        [Description("Bi-weekly")]
        Biweekly = 1,
        [Description("Monthly")]
        Monthly = 2
    }
}
