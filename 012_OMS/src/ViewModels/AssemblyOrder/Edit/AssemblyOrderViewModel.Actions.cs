using System.Collections.Generic;
using System.Linq;
using OMS.Domain.Models.ActionsManager.AssemblyOrder;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.AssemblyOrder;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels.AssemblyOrder.Edit;

/// <summary>
/// Order status, warehouse and the order/item actions (close, void, delete) of the assembly order, written from
/// their callers: the commands open the actions manager panel, whose result is applied in
/// AssemblyOrderActionsManagerPanelViewModelOnSaved.
/// </summary>
public partial class AssemblyOrderViewModel
{
    public AssemblyOrderStatus Status
    {
        get => Model?.Status ?? default;
        set => SetProperty(() => Status, () => Model.Status, Model, value);
    }

    /// <summary>
    /// The order's warehouse; the item rows load items and substitutes for it.
    /// </summary>
    public NameDto Warehouse
    {
        get => Model?.Warehouse;
        set => SetProperty(() => Warehouse, () => Model.Warehouse, Model, value);
    }

    private void CloseOrder(BaseChildControl window)
    {
        ShowOrderAction(ActionType.CloseOrder);
    }

    private void VoidOrder(BaseChildControl window)
    {
        ShowOrderAction(ActionType.VoidOrder);
    }

    private void DeleteOrder(BaseChildControl window)
    {
        ShowOrderAction(ActionType.DeleteOrder);
    }

    private void DeleteItem()
    {
        ShowItemActions(ActionType.Delete);
    }

    private void VoidItem()
    {
        ShowItemActions(ActionType.Void);
    }

    private void ShowOrderAction(ActionType action)
    {
        AssemblyOrderActionsManagerPanelViewModel.Show(new AssemblyOrderActionManagerInputModel
        {
            AssemblyOrderId = Id,
            AssemblyOrderStatus = Status,
            Action = action
        });
    }

    /// <summary>
    /// Same targets as CanDeleteItem/CanVoidItem: the checked rows, or the focused row when none is checked.
    /// </summary>
    private void ShowItemActions(ActionType action)
    {
        var targets = OrderItems.Where(x => x.Selected).ToList();
        if (targets.Count == 0 && SelectedOrderItem != null)
        {
            targets.Add(SelectedOrderItem);
        }

        var inputs = targets.Select(x => new AssemblyOrderActionManagerInputModel
        {
            AssemblyOrderId = Id,
            AssemblyOrderStatus = Status,
            AssemblyOrderItemId = x.Id,
            AssemblyOrderItemStatus = x.Status,
            Action = action
        }).ToList();

        AssemblyOrderActionsManagerPanelViewModel.Show(inputs);
    }
}
