/*
 * Work order kinds. Values are 0, 2, 3, 4 and 5, with 1 unassigned. Regular is valued 3, shown as
 * "Work Order", and declared after Production.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.WorkOrder;

public enum WorkOrderType
{
    [Description("Template")]
    Template = 0,

    [Description("Autoflow")]
    Autoflow = 2,

    [Description("Production")]
    Production = 4,
    [Description("Work Order")]
    Regular = 3,
    [Description("To Production Queue")]
    ToProductionQueue = 5,
}
