/*
 * Vendor credit statuses with display descriptions. The first three also carry hex status colors.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Credits;

public enum VendorCreditStatus
{
    [Description("Deleted")]
    [StatusColor("#F44336")]
    Deleted = -1000,

    [Description("In Review")]
    [StatusColor("#2196F3")]
    InReview = 0,

    [Description("Approved")]
    [StatusColor("#4CAF50")]
    Approved = 1,
    /// <summary>
    /// Draft and Pushed take implicit values after Approved = 1, so Draft is 2 and Pushed is 3,
    /// just before the explicit Unpaid = 4.
    /// </summary>
    [Description("Draft")]
    Draft,
    [Description("Pushed")]
    Pushed,

    [Description("Unpaid")]
    Unpaid = 4,
    [Description("In Progress")]
    InProgress = 5,
}
