/*
 * Project stages with captions and StatusColor colors that match ProjectItemStatus, with Done
 * taking Completed's green.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Domain.Enums;

public enum ProjectStatus
{
    [Description("Not Started"), StatusColor("#F57C00")]
    NotStarted,
    [Description("In Progress"), StatusColor("#2196F3")]
    InProgress,
    [Description("Done"), StatusColor("#4CAF50")]
    Done
}
