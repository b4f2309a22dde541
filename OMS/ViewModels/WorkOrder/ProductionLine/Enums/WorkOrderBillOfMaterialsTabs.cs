/*
 * Bill of materials tabs of a work order. The first six take implicit values zero to five, so All
 * = 6 directly follows AssemblyItems.
 */
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Managers;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.Item;

namespace OMS.ViewModels.WorkOrder.ProductionLine.Enums
{
    public enum WorkOrderBillOfMaterialsTabs
    {
        BillOfMaterials,
        Categories,
        InventoryItems,
        NonInventoryItems,
        ServiceItems,
        AssemblyItems,

        All = 6,
    }
}
