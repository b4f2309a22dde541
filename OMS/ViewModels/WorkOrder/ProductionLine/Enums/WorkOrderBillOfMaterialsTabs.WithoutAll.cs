/*
 * Bill of materials tabs of a work order, explicitly numbered zero to five, with no All entry.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.ViewModels.WorkOrder.ProductionLine.Enums;

public enum WorkOrderBillOfMaterialsTabs
{
    BillOfMaterials = 0,

    Categories = 1,

    InventoryItems = 2,

    NonInventoryItems = 3,

    ServiceItems = 4,

    AssemblyItems = 5
}
