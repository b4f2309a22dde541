/*
 * Kinds of work order ticket log entry. None has no Description, and InitialQty is shown as
 * "Initial qty log".
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.WorkOrder;

public enum WorkOrderTicketLogType
{
    None = 0,

    [Description("Completed log")]
    CompletedLog = 1,

    [Description("Print log")]
    PrintLog = 2,

    [Description("Started log")]
    StartedLog = 3,

    [Description("Initial qty log")]
    InitialQty = 4
}
