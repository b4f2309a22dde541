/*
 * Classifies what raised a purchase order request, each value with a display label. Values are
 * explicit and 3 is unused, so AttachedToPO is 4 and casting 3 names no member.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PurchaseOrder
{
    public enum PurchaseOrderRequestType
    {
        [Description("Direct Sales PO")]
        DirectSalesPO = 0,
        [Description("Auto Request")]
        AutoRequest = 1,
        [Description("Assembly PO")]
        AssemblyPO = 2,
        [Description("Attached To PO")]
        AttachedToPO = 4,
        [Description("WorkOrder PO")]
        WorkOrderPO = 5,
        [Description("Backorder")]
        BackOrder = 6,
        [Description("Auto replenishment")]
        AutoReplenishment = 7,
        [Description("Production")]
        Production = 8,
        [Description("Replenishment")]
        Replenishment = 9,
    }
}
