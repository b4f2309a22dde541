using OMS.Models.Shared.OrderAllocationInfo;
using System.Collections.Generic;
using System.Linq;

namespace OMS.ViewModels.PurchaseOrder.Edit.ActionsManager;

public partial class PurchaseOrderActionsManagerPanelViewModel
{
    /// <summary>
    /// The allocation rows the user gave a quantity to, in the form the server resolves; null when
    /// no allocation grid was built for this line.
    /// </summary>
    private IList<ResolveItemAllocationInfo> GetAllocationInfo()
    {
        if (AllocationViewModel?.Items == null)
            return null;

        return AllocationViewModel.Items
            .Where(x => x.ActionQty > 0)
            .Select(item => new ResolveItemAllocationInfo
            {
                OrderId = item.Model.OrderId,
                OrderItemId = item.Model.OrderItemId,
                OrderType = item.Model.OrderType,
                Qty = item.ActionQty.Value,
                OverLocationQty = item.OverLocationQty,
                UnitOfMeasureId = CurrentActionModel?.UnitOfMeasure?.Id,
                WarehouseId = item.Model.WarehouseId
            })
            .ToList();
    }
}
