/*
 * Work order states. None is -1 with no attributes, so the default value 0 is NotStarted. Values 4
 * and 5 are unassigned, and Paused and Received carry no StatusColor.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.WorkOrder;

public enum WorkOrderStatus
{
    None = -1,

    [Description("Not Started")]
    [StatusColor("#757575")]
    NotStarted = 0,

    [Description("In Process")]
    [StatusColor("#F57C00")]
    InProcess = 1,

    [Description("Ready To Receive")]
    [StatusColor("#2196F3")]
    ReadyToReceive = 2,

    [Description("Closed")]
    [StatusColor("#4CAF50")]
    Closed = 3,

    [Description("Paused")]
    Paused = 6,
    [Description("Received")]
    Received = 7,
}
