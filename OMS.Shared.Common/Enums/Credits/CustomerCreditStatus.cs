/*
 * Customer credit statuses with display descriptions. Only Deleted, Draft and Approved also carry
 * a hex status color.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Credits;

public enum CustomerCreditStatus
{
    /// <summary>
    /// Deleted is negative (-100), so it sits outside the contiguous 0 to 10 run that the other
    /// members use.
    /// </summary>
    [StatusColor("#F44336")]
    [Description("Deleted")]
    Deleted = -100,

    [StatusColor("#2196F3")]
    [Description("In Review")]
    Draft = 0,

    [StatusColor("#4CAF50")]
    [Description("Approved")]
    Approved = 1,

    [Description("Deleting")]
    Deleting = 2,
    [Description("Posted")]
    Posted = 3,
    [Description("Open")]
    Open = 4,
    [Description("Closed")]
    Closed = 5,
    [Description("Pending")]
    Pending = 6,
    [Description("Saved")]
    Saved = 7,
    [Description("Posted And Printed")]
    PostedAndPrinted = 8,
    [Description("Completed")]
    Completed = 9,
    [Description("In Progress")]
    InProgress = 10,
}
