/*
 * Status of a simple work order job. Values, descriptions and StatusColor strings for 0 to 2 match
 * SimpleWorkOrderStatus.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.WorkOrder.Simple;

public enum SimpleWorkOrderJobStatus
{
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
