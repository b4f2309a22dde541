/*
 * Review states of a commission, numbered 0 to 2, each with a Description label.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

public enum CommissionStatus
{
    [Description("In Review")]
    InReview = 0,
    [Description("Attention Needed")]
    AttentionNeeded = 1,
    [Description("Approved")]
    Approved = 2
}
