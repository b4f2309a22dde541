/*
 * Stages of a project item, each with a caption and a hex color in a StatusColor attribute.
 * NotCreated and Draft share the same grey.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Domain.Enums.Project;

public enum ProjectItemStatus
{
    [Description("Not Created"), StatusColor("#757575")]
    NotCreated,
    [Description("Draft"), StatusColor("#757575")]
    Draft,
    [Description("Not Started"), StatusColor("#F57C00")]
    NotStarted,
    [Description("In Progress"), StatusColor("#2196F3")]
    InProgress,
    [Description("Completed"), StatusColor("#4CAF50")]
    Completed
}
