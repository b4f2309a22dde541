/*
 * Simple work order states. All is -1 with no StatusColor, while 0 to 2 mirror
 * SimpleWorkOrderJobStatus, with NotStarted as the default.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.WorkOrder.Simple;

public enum SimpleWorkOrderStatus
{
    [Description("All")]
    All = -1,

    [StatusColor("#757575")]
    [Description("Not Started")]
    NotStarted = 0,

    [StatusColor("#2196F3")]
    [Description("In Process")]
    InProcess = 1,

    [StatusColor("#4CAF50")]
    [Description("Completed")]
    Completed = 2,
}
