/*
 * Reservation state of a bill of material line: NotReserved (0, the default) or Allocated (1),
 * each with display text and a StatusColor.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.WorkOrder;

public enum WorkOrderBillOfMaterialStatus
{
    [Description("Not reserved")]
    [StatusColor("#757575")]
    NotReserved = 0,

    [Description("Allocated")]
    [StatusColor("#4CAF50")]
    Allocated = 1
}
