/*
 * Bundles the assembly order's item list, the currently selected item, an optional warehouse id
 * and the order status into one input for the allocation manager.
 */
using OMS.Shared.Common.Enums.AssemblyOrder;
using System.Collections.Generic;

namespace OMS.ViewModels.AssemblyOrder.Edit.AllocationManagment
{
    public class AssemblyOrderAllocationManagerInputModel
    {
        #region Properties

        public IList<AssemblyOrderItemViewModel> Items { get; set; }

        public AssemblyOrderItemViewModel SelectedItem { get; set; }

        public long? WarehouseId { get; set; }

        public AssemblyOrderStatus AssemblyOrderStatus { get; set; }

        #endregion
    }
}
