/*
 * Buckets for how long a payment has been outstanding. Each has display text in a Description
 * attribute, which GetDescription in EnumExtensions reads, and the values run from 0 to 8 without
 * gaps.
 */
using System.ComponentModel;

namespace OMS.Domain.Enums;

public enum AgeDaysToPay
{
    [Description("None")] None = 0,
    [Description("Closed")] Closed = 1,
    [Description("1 - 30 Days")] From1To30 = 2,
    [Description("31 - 50 Days")] From31To50 = 3,
    [Description("51 - 60 Days")] From51To60 = 4,
    [Description("61 - 80 Days")] From61To80 = 5,
    [Description("81 - 90 Days")] From81To90 = 6,
    [Description("90> Days")] MoreThan90 = 7,

    [Description("Active")]
    Active = 8,
}
