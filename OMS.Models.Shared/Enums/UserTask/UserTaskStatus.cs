/*
 * Task statuses with display Descriptions. Numbering starts at -1 for NotStarted, so the default
 * enum value 0 is InProgress.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.Enums.UserTask;

public enum UserTaskStatus
{
    [Description("Not Started")]
    [StatusColor("#757575")]
    NotStarted = -1,
    [Description("In Progress")]
    [StatusColor("#2196F3")]
    InProgress = 0,
    [Description("N/A")]
    [StatusColor("#9C27B0")]
    NotApproved = 1,
    [Description("Completed")]
    [StatusColor("#4CAF50")]
    Completed = 2,

    /// <summary>
    /// From here on the members have no StatusColor, and the numbers skip to 3, then 8 to 10, then
    /// 12 to 14.
    /// </summary>
    [Description("Active")]
    Active = 3,
    [Description("Null")]
    Null = 8,
    [Description("Open")]
    Open = 9,
    [Description("Past Due")]
    PastDue = 10,
    [Description("All")]
    All = 12,
    [Description("New")]
    New = 13,
    [Description("Cancelled")]
    Cancelled = 14,
}
