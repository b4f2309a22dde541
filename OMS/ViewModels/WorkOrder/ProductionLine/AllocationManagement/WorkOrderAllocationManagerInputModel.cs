/*
 * Carries what the allocation management view needs: the work order's bill of materials lines, the
 * line to preselect, the warehouse and the work order status.
 */
using OMS.Shared.Common.Enums.WorkOrder;
using System.Collections.Generic;

namespace OMS.ViewModels.WorkOrder.ProductionLine.AllocationManagement
{
    public class WorkOrderAllocationManagerInputModel
    {
        public WorkOrderStatus WorkOrderStatus { get; set; }

        public IList<WorkOrderBillOfMaterialViewModel> Items { get; set; }

        public WorkOrderBillOfMaterialViewModel SelectedItem { get; set; }
        public long? WarehouseId { get; set; }
    }
}
