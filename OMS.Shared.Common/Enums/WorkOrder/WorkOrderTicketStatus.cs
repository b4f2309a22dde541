/*
 * Work order ticket states numbered 0 to 2, each with display text and a StatusColor. Scheduled is
 * 0 and so the default.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.WorkOrder;

public enum WorkOrderTicketStatus
{
    [Description("Scheduled")]
    [StatusColor("#F57C00")]
    Scheduled = 0,

    [Description("In Production")]
    [StatusColor("#2196F3")]
    InProduction = 1,

    [Description("Completed")]
    [StatusColor("#4CAF50")]
    Completed = 2,
}
