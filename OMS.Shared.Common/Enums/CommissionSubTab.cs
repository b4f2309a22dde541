/*
 * Commission tab filters; All takes 0, so each status here is one above its CommissionStatus
 * value.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

public enum CommissionSubTab
{
    [Description("All")]
    All = 0,
    [Description("In Review")]
    InReview = 1,
    [Description("Attention Needed")]
    AttentionNeeded = 2,
    [Description("Approved")]
    Approved = 3,
}
