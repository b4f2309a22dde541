/*
 * Lists quote request statuses with labels and hex colors. All is -1 with an empty label, outside
 * the 0 to 3 statuses, so an unset field reads as Open.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.QuoteRequest
{
    public enum QuoteRequestStatus
    {
        [Description("")]
        All = -1,
        [Description("Open")]
        [Attributes.StatusColor("#757575")]
        Open = 0,
        [Description("Waiting Approval")]
        [Attributes.StatusColor("#F57C00")]
        WaitingApproval = 1,
        [Description("Approved")]
        [Attributes.StatusColor("#4CAF50")]
        Approved = 2,
        [Description("Closed")]
        [Attributes.StatusColor("#4CAF50")]
        Closed = 3,
    }
}
