using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Enums;
using OMS.Domain.Models.AssemblyOrder;
using OMS.Utils;
using OMS.Domain.Models.ActionsManager.AssemblyOrder;
using OMS.Domain.Models.Note;
using OMS.Schedule.Helpers.Report;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.TransactionPanel;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.AssemblyOrder;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.AssemblyOrder.Edit.AllocationManagment;

namespace OMS.ViewModels.AssemblyOrder.Edit;

/// <summary>
/// Order status, warehouse and the order/item actions (close, void, delete) of the assembly order:
/// the commands open the actions manager panel, whose result is applied in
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

    /// <summary>
    /// The order's notes (Model.Notes), edited in the notes dialog.
    /// </summary>
    public ObservableCollection<OrderNoteModel> Notes
    {
        get => Model?.Notes;
        set => SetProperty(() => Notes, () => Model.Notes, Model, value);
    }

    /// <summary>
    /// The "InputParameter" view parameter: the document id an opener hands to the screen it opens.
    /// </summary>
    public object InputParameter
    {
        get => ViewParams.Get<object>("InputParameter");
        set => ViewParams["InputParameter"] = value;
    }

    /// <summary>
    /// The allocation manager's input (the "CheckAvailabilityInputModel" view parameter that
    /// <see cref="CheckAllocationInfo"/> writes).
    /// </summary>
    public AssemblyOrderAllocationManagerInputModel InputModel
    {
        get => ViewParams.Get<AssemblyOrderAllocationManagerInputModel>("CheckAvailabilityInputModel");
        set => ViewParams["CheckAvailabilityInputModel"] = value;
    }

    /// <summary>
    /// Reloads the order from the server after an adjustment: the rows stay, as the allocation dialog
    /// holds them, and each saved row takes its reloaded line.
    /// </summary>
    public async Task LoadModelAsync()
    {
        Model = await _assemblyOrderService.Get(Id.Value);
        foreach (var row in OrderItems.Where(x => x.Id != null))
        {
            row.Model = Model.OrderItems?.FirstOrDefault(x => x.Id == row.Id) ?? row.Model;
        }
    }

    /// <summary>
    /// Reloads the order from the server by Id and builds its rows from the loaded lines; a new
    /// order (no Id) keeps its model.
    /// </summary>
    private async Task RefreshInternal()
    {
        if (Id == null)
        {
            return;
        }

        Model = await _assemblyOrderService.Get(Id.Value);
        _canReceive = Status != AssemblyOrderStatus.Received && Status != AssemblyOrderStatus.Closed && Status != AssemblyOrderStatus.Void;
        OnModelLoaded();
        await InitOrderItems();
    }

    /// <summary>
    /// Builds the rows of the loaded lines: a line that other lines name by GroupId gives a group
    /// header row, its lines' sub item rows and a footer row; any other line its own row.
    /// </summary>
    private async Task InitOrderItems()
    {
        var lines = Model.OrderItems ?? new List<AssemblyOrderItemModel>();
        var rows = new List<AssemblyOrderItemViewModel>();
        foreach (var line in lines.Where(x => !lines.Any(y => y != x && y.Id == x.GroupId)))
        {
            var subLines = lines.Where(x => x != line && x.GroupId == line.Id).ToList();
            if (subLines.Count == 0)
            {
                rows.Add(await InitOrderItem<AssemblyOrderItemViewModel>(line));
                continue;
            }

            var header = await InitOrderItem<AssemblyOrderGroupItemViewModel>(line);
            header.GroupItems = new List<AssemblyOrderGroupSubItemViewModel>();
            foreach (var subLine in subLines)
            {
                var subItem = await InitOrderItem<AssemblyOrderGroupSubItemViewModel>(subLine);
                subItem.HeaderItem = header;
                header.GroupItems.Add(subItem);
            }

            var footer = await InitOrderItem<AssemblyOrderGroupItemFooterViewModel>(AssemblyOrderFooter.Create(line));
            footer.HeaderItem = header;
            header.FooterItem = footer;
            rows.Add(header);
            rows.AddRange(header.GroupItems);
            rows.Add(footer);
        }

        OrderItems = new ObservableRangeCollection<AssemblyOrderItemViewModel>(rows);
        UpdateRowNumbers();
    }

    /// <summary>
    /// A row of this order over the given line, initialized as a new row is; it carries the line's id,
    /// which the line actions and the print send, and its loaded quantity is the original one that
    /// quantity actions compare with.
    /// </summary>
    private async Task<TViewModel> InitOrderItem<TViewModel>(AssemblyOrderItemModel line) where TViewModel : AssemblyOrderItemViewModel
    {
        var row = DependencyLocatorBase.DependencyContainer.Resolve<TViewModel>();
        row.ParentViewModel = this;
        await row.Initialize();
        row.Model = line;
        row.Id = line.Id;
        row.OriginalQty = line.Qty;
        return row;
    }

    /// <summary>
    /// Creates the totals panel of this order, as the other order editors do.
    /// </summary>
    private async Task InitializeTransactionPanel()
    {
        TransactionPanel = DependencyLocatorBase.DependencyContainer.Resolve<TransactionPanelViewModel>();
        TransactionPanel.ParentViewModel = this;
        TransactionPanel.PageType = PageType.Assembly;
        await TransactionPanel.Initialize();
    }

    /// <summary>
    /// The print request for this order: its id and the ids of its saved, non-empty lines.
    /// </summary>
    private OrderReportPrintModel GetPrintModel(BusinessObjectType businessObjectType, BaseChildControl window, OrderPrintModeType printMode)
    {
        return new OrderReportPrintModel
        {
            BusinessObjectType = businessObjectType,
            OrderId = Id,
            ItemIds = OrderItems.Where(x => !x.IsEmptyItem && x.Id.HasValue).Select(x => x.Id.Value).ToList(),
            Window = window,
            PrintMode = printMode
        };
    }

    /// <summary>
    /// There is something to export once a row holds an item.
    /// </summary>
    private bool CanExportItemBarcodes()
    {
        return OrderItems?.Any(x => !x.IsEmptyItem) == true;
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

        // Delete takes a row not yet saved off the grid at once: no stored line has its id.
        if (action == ActionType.Delete)
        {
            OrderItems.RemoveRange(targets.Where(x => x.Id == null).ToList());
            targets.RemoveAll(x => x.Id == null);
            UpdateRowNumbers();
        }

        if (targets.Count == 0)
        {
            return;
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
