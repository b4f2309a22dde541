using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.ActionsManager.TransferOrder;
using OMS.Domain.Models.ProductionRequest;
using OMS.Domain.Models.TransferOrder;
using OMS.Models.Shared;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.TransferOrder.Edit.ActionsManager;
using ActionType = OMS.Shared.Common.Enums.ActionsManager.ActionType;

namespace OMS.ViewModels.TransferOrder.Edit;

/// <summary>
/// The transfer order editor's own steps that its pieces call: the header dates and flags, the
/// continuation after the actions manager, line deletion and draft conversion, lines added from the
/// marker wizard and from an imported sheet, and the cached warehouse list.
/// </summary>
public partial class TransferOrderEditViewModel
{
    #region Header

    public DateTime? RequestDate
    {
        get => Model.RequestDate;
        set => SetProperty(() => RequestDate, () => Model.RequestDate, Model, value);
    }

    public DateTime? ReceiveDate
    {
        get => Model.ReceiveDate;
        set => SetProperty(() => ReceiveDate, () => Model.ReceiveDate, Model, value);
    }

    /// <summary>
    /// True for an order that is not stored yet.
    /// </summary>
    public bool IsNew
    {
        get => Model.IsNew;
        set => SetProperty(() => IsNew, () => Model.IsNew, Model, value);
    }

    public TransferOrderSubStatus SubStatus
    {
        get => Model.SubStatus;
        set => SetProperty(() => SubStatus, () => Model.SubStatus, Model, value);
    }

    #endregion

    #region Actions manager

    /// <summary>
    /// The actions manager confirmed the steps it was shown: they are added to the pending actions
    /// (one per order item and action) and the save goes on with the step they were asked for. A
    /// deleted order closes the editor; an order converted to draft is loaded again.
    /// </summary>
    private void TransferOrderActionsManagerPanelViewModel_Saved(object sender, EventArgs e)
    {
        ContinueAfterActionsManager().Forget();
    }

    private async Task ContinueAfterActionsManager()
    {
        var resolvedActions = ViewParams.Get<IList<ActionModel>>(ViewParamsDefaultKeys.ActionsManagerResult) ?? new List<ActionModel>();

        foreach (var action in resolvedActions)
        {
            if (!_actions.Any(x => x.ObjectId == action.ObjectId && x.Action == action.Action))
            {
                _actions.Add(action);
            }
        }

        if (resolvedActions.Any(x => x.Action == ActionType.DeleteOrder))
        {
            NavigationManager.CloseOwnerByViewModel(this);
            return;
        }

        if (resolvedActions.Any(x => x.Action == ActionType.ConvertToDraft))
        {
            await _transferOrderInitManager.Init(this);
            return;
        }

        var nextAction = resolvedActions.LastOrDefault()?.NextAction ?? ActionsManagerNextAction.SaveChanges;

        if (nextAction == ActionsManagerNextAction.None)
        {
            return;
        }

        await UpdateProcessedOrderInternal(null, false,
            nextAction is ActionsManagerNextAction.Ship or ActionsManagerNextAction.Receive,
            nextAction == ActionsManagerNextAction.Receive);
    }

    #endregion

    #region Save

    /// <summary>
    /// Saves and processes the order, and ships (and receives) it when asked, as SaveAsync does.
    /// </summary>
    private Task<bool> SaveAndProcessInternal(OMS.View.Core.UserControls.Base.BaseChildControl window, bool ignoreRequests, bool ship = false, bool receive = false)
    {
        return SaveAsync(ship, receive, ignoreRequests, window);
    }

    #endregion

    #region Lines

    /// <summary>
    /// Deletes the selected line. A line already processed is deleted through the actions manager,
    /// which asks for the reason; any other line is taken off the order, which the next save stores.
    /// </summary>
    private void DeleteOrderItem()
    {
        var item = SelectedItem;

        if (item == null || item.IsEmptyItem)
        {
            return;
        }

        if (item.IsProcessed && item.Model.Id.HasValue)
        {
            TransferOrderActionsManagerPanelViewModel.Show(new List<TransferOrderActionManagerInputModel>
            {
                new()
                {
                    TransferOrderId = Model.Id,
                    TransferOrderItemId = item.Model.Id,
                    Action = ActionType.DeleteOrderItem,
                    OriginalQty = item.OriginalQty,
                    Qty = item.Qty,
                    ActionDisplayName = $"Delete {item.SelectedItem?.Name}",
                    // As the quantity changes do, so the continuation saves with the delete.
                    NextAction = ActionsManagerNextAction.SaveChanges
                }
            });

            return;
        }

        OrderItems.Remove(item);
        Changed = true;
        CheckAddEmptyItem();
        UpdateItemIndexes();
        UpdateTotal();
        SelectedItem = OrderItems.LastOrDefault(x => !x.IsEmptyItem) ?? OrderItems.LastOrDefault();
    }

    /// <summary>
    /// Converts the order back to a draft through the actions manager, which asks for the reason and
    /// converts it on the server.
    /// </summary>
    private void ConvertToDraft()
    {
        if (!Model.Id.HasValue)
        {
            return;
        }

        TransferOrderActionsManagerPanelViewModel.Show(new List<TransferOrderActionManagerInputModel>
        {
            new()
            {
                TransferOrderId = Model.Id,
                Action = ActionType.ConvertToDraft,
                ActionDisplayName = "Convert to Draft",
                NextAction = ActionsManagerNextAction.RefreshOrder
            }
        });
    }

    /// <summary>
    /// Takes every line off the order and leaves the single blank entry line.
    /// </summary>
    private void ClearItems()
    {
        OrderItems.Clear();
        CheckAddEmptyItem();
        UpdateItemIndexes();
    }

    /// <summary>
    /// Adds a line for the model in front of the blank entry line and gives it back.
    /// </summary>
    private TransferOrderItemViewModel AddNewItem(TransferOrderItemModel model)
    {
        var item = CreateEmptyItem();
        item.Model = model;
        item.IsEmptyItem = false;

        var emptyItem = OrderItems.FirstOrDefault(x => x.IsEmptyItem);
        var index = emptyItem != null ? OrderItems.IndexOf(emptyItem) : OrderItems.Count;
        OrderItems.Insert(index, item);

        CheckAddEmptyItem();
        UpdateItemIndexes();

        return item;
    }

    /// <summary>
    /// Adds a line per wizard item (its quantity on the item chosen in the wizard). With cases the
    /// line also takes the item's transfer carton rule.
    /// </summary>
    private async Task AddItemsFromModelAsync(IList<ItemMarkerWizardResultItemModel> items, bool useCartons)
    {
        foreach (var wizardItem in items.Where(x => x.CurrentItem != null))
        {
            var line = AddNewItem(new TransferOrderItemModel());
            await line.SetItemInternal(wizardItem.CurrentItem, false, true);
            line.Qty = wizardItem.Qty;

            if (useCartons)
            {
                line.CartonCBMRule = line.SelectedItem?.AdditionalInfo?.DefaultTransferCartonCBMRule;
            }
        }

        UpdateTotal();
    }

    /// <summary>
    /// Adds the lines of an imported sheet: one line per row that names a known item (by the "Item"
    /// or "Name" column) with the quantity of its "Qty" column. With cases the line also takes the
    /// item's transfer carton rule.
    /// </summary>
    private async Task AddItemsFromTableAsync(DataTable table, bool useCartons)
    {
        var itemColumn = table.Columns.Contains("Item") ? "Item" : "Name";
        if (!table.Columns.Contains(itemColumn))
        {
            return;
        }

        foreach (DataRow row in table.Rows)
        {
            var name = row[itemColumn]?.ToString();
            if (string.IsNullOrWhiteSpace(name))
            {
                continue;
            }

            var sellingItem = (await _itemService.Search(new SellingItemFilter
            {
                Name = name,
                WarehouseId = WarehouseFrom?.Id,
                Skip = 0,
                Take = 1
            })).FirstOrDefault();

            if (sellingItem == null)
            {
                continue;
            }

            var line = AddNewItem(new TransferOrderItemModel());
            await line.SetItemInternal(sellingItem, false, true);

            if (table.Columns.Contains("Qty") && decimal.TryParse(row["Qty"]?.ToString(), out var qty))
            {
                line.Qty = qty;
            }

            if (useCartons)
            {
                line.CartonCBMRule = line.SelectedItem?.AdditionalInfo?.DefaultTransferCartonCBMRule;
            }
        }

        UpdateTotal();
    }

    /// <summary>
    /// After lines came in from outside the editor, the order counts as changed and its totals and
    /// row numbers follow.
    /// </summary>
    private void OnSaveComplete(object sender, EventArgs e)
    {
        Changed = true;
        UpdateItemIndexes();
        UpdateTotal();
    }

    #endregion

    #region Warehouses

    private ObservableRangeCollection<WarehouseDto> _cachedWarehouses;

    /// <summary>
    /// Every warehouse, loaded once for the editor and kept.
    /// </summary>
    private async Task<ObservableRangeCollection<WarehouseDto>> GetCachedWarehouses()
    {
        return _cachedWarehouses ??= new ObservableRangeCollection<WarehouseDto>(await _warehouseService.GetAll(false));
    }

    #endregion
}
