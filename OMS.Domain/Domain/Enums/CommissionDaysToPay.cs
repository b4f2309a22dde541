/*
 * Buckets for commission payment age. They match AgeDaysToPay value for value, except that 1 is
 * Unpaid and 2 covers up to 30 days. Captions come from Description attributes.
 */
using System.ComponentModel;

namespace OMS.Domain.Enums;

public enum CommissionDaysToPay
{
    [Description("None")] None = 0,
    [Description("Unpaid")] Unpaid = 1,
    [Description("≤ 30 Days")] LessThan30 = 2,
    [Description("31 - 50 Days")] From31To50 = 3,
    [Description("51 - 60 Days")] From51To60 = 4,
    [Description("61 - 80 Days")] From61To80 = 5,
    [Description("81 - 90 Days")] From81To90 = 6,
    [Description("90> Days")] MoreThan90 = 7,

    [Description("Active")]
    Active = 8,
}
