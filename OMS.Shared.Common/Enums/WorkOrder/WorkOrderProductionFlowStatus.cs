/*
 * Production flow progress of a work order, from NotStarted (0, the default) to Produced (3).
 * Every member carries a Description and a StatusColor hex string.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.WorkOrder;

public enum WorkOrderProductionFlowStatus
{
    [Description("Not Started")]
    [StatusColor("#757575")]
    NotStarted = 0,

    [Description("Scheduled")]
    [StatusColor("#F57C00")]
    Scheduled = 1,

    [Description("In Progress")]
    [StatusColor("#2196F3")]
    InProgress = 2,

    [Description("Produced")]
    [StatusColor("#4CAF50")]
    Produced = 3
}
