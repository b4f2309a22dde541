/*
 * Work order task progress numbered 0 to 2, each with display text and a StatusColor. NotStarted
 * is the default.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.WorkOrder;

public enum WorkOrderTaskStatus
{
    [Description("Not Started")]
    [StatusColor("#757575")]
    NotStarted = 0,

    [Description("In Progress")]
    [StatusColor("#2196F3")]
    InProgress = 1,

    [Description("Done")]
    [StatusColor("#4CAF50")]
    Done = 2
}
