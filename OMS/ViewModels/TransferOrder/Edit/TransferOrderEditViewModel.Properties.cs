/*
 * Exposes the transfer order editor's bindable state, adds an item duplicate check and a draft
 * quick save, and wires up or tears down the editor's events and child panels. Most properties
 * read and write straight through to the wrapped Model, so edits land on the order itself and
 * still raise change notifications. Search text and a few UI flags keep their own backing fields.
 * Changing the destination warehouse or the search query starts async work that the setter does
 * not wait for. AttachEvents subscribes to messenger events and panel callbacks, and
 * DestroyInternal releases the child panels when the editor closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Data;
using JetBrains.Annotations;
using Microsoft.VisualStudio.Threading;
using OMS.Controls;
using OMS.Core.Base.Events;
using OMS.Domain.Extensions;
using OMS.Domain.Models;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.TransferOrder;
using OMS.Models.Schedule;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.TransferOrder;
using OMS.Models.Shared.TransferOrder.Contracts;
using OMS.Models.Shared.TransferOrder.Edit;
using OMS.Models.Shared.Warehouse;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.TransferOrder.Edit;
using OMS.ViewModels.TransferOrder.Edit.ActionsManager;
using OMS.ViewModels.TransferOrder.Edit.DetailedPanels;
using OMS.View.Core.UserControls.Base;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.ViewModels.Core.AttachFiles;

namespace OMS.ViewModels.TransferOrder.Edit;
using Dictionary = OMS.Resources.Dictionary;

public partial class TransferOrderEditViewModel : BaseOrderViewModel<OMS.Domain.Models.TransferOrder.TransferOrderModel, OMS.Domain.Models.TransferOrder.TransferOrderItemModel, TransferOrderItemViewModel>, IContainsMarkerDetailedPanel, IHandleEscOrder, IAskAndQuickSaveViewModel<OMS.Domain.Models.TransferOrder.TransferOrderModel>, IQuickSaveOrderViewModel
{
    /// <summary>
    /// Marked required, with an action rule named ValidateWarehouseTo whose message rejects
    /// choosing the same store as the source.
    /// </summary>
    [RequiredRule]
    [ActionRule(Action = "ValidateWarehouseTo", ErrorMessage = "Ship To store should not be the same as From store")]
    public WarehouseDto WarehouseTo
    {
        get => Model.WarehouseTo;
        set
        {
            // SetProperty returns true only when the value actually changed, so reassigning the
            // same warehouse does not start WarehouseToChanged again.
            if (SetProperty(() => WarehouseTo, () => Model.WarehouseTo, Model, value))
            {
                // Started with Forget, so the setter returns before the follow-up work finishes
                // and its result is never awaited here.
                WarehouseToChanged().Forget();
            }
        }
    }

    public WarehouseDto WarehouseFrom
    {
        get => Model.WarehouseFrom;
        set => SetProperty(() => WarehouseFrom, () => Model.WarehouseFrom, Model, value);
    }

    public TransferOrderStatus Status
    {
        get => Model.Status;
        set => SetProperty(() => Status, () => Model.Status, Model, value);
    }

    public ObservableCollection<OMS.Domain.Models.Note.OrderNoteModel> Notes
    {
        get => Model.Notes;
        set => SetProperty(() => Notes, () => Model.Notes, Model, value);
    }

    public string ItemSearch
    {
        get => _itemSearch;
        set
        {
            if (SetProperty(() => ItemSearch, ref _itemSearch, value))
            {
                // The null check means a search typed before ItemsView exists only stores the
                // text, with no refresh.
                ItemsView?.Refresh();
            }
        }
    }

    public string SearchQuery
    {
        get => _searchQuery;
        set
        {
            if (SetProperty(() => SearchQuery, ref _searchQuery, value))
            {
                // Each changed query starts its own SearchItems call, and nothing here waits for
                // or cancels an earlier one.
                SearchItems(value).Forget();
            }
        }
    }

    public bool CanSearchItems
    {
        get => _canSearchItems;
        set => SetProperty(() => CanSearchItems, ref _canSearchItems, value);
    }

    public bool CanEditUnitPerCaseOnTransferOrder
    {
        get => _canEditUnitPerCaseOnTransferOrder;
        set => SetProperty(() => CanEditUnitPerCaseOnTransferOrder, ref _canEditUnitPerCaseOnTransferOrder, value);
    }

    public NameDto ShippingZone
    {
        get => Model.ShippingZone;
        set => SetProperty(() => ShippingZone, () => Model.ShippingZone, Model, value);
    }

    public ObservableRangeCollection<NameDto> Zones
    {
        get => _zones;
        set => SetProperty(() => Zones, ref _zones, value);
    }

    /// <summary>
    /// Read-only and null when either the Model or its picked status is null; no setter here raises
    /// a change for it.
    /// </summary>
    public PickedStatus? PickedStatus => Model?.PickedStatus;

    /// <summary>
    /// Returns false only when the user cancels the duplicate dialog; every other path returns
    /// true. For example, if another row already holds item Id 7 and the user picks 7 again, the
    /// dialog appears, and OK keeps the selection.
    /// </summary>
    public async Task<bool> CheckItemDuplicate(OMS.Models.Shared.Item.SellingItem.SellingItemModel item, TransferOrderItemViewModel currentItem)
    {
        // An item without an Id cannot be matched against anything, so it is accepted as is.
        if (item == null || !item.Id.HasValue)
        {
            return true;
        }

        // The row being edited is excluded, so reselecting the item already on that row is not
        // treated as a duplicate, and rows with no selected item Id are skipped.
        if (OrderItems.Where(x => !x.Equals(currentItem) && x.SelectedItem?.Id.HasValue == true).ToList().Any(x => x.SelectedItem.Id == item.Id))
        {
            return _messageDialog.Show(Dictionary._mDuplicateItemOnTo, MessageType.Question, MessageBoxButton.OKCancel) == MessageBoxResult.OK;
        }

        // The server lookup runs only when both warehouses have Ids. Any other transfer orders for
        // this item between the same pair, excluding this order, are passed through ViewParams and
        // shown in a separate view, and the item is still accepted.
        if (WarehouseFrom?.Id != null && WarehouseTo?.Id != null)
        {
            var inputModel = await _transferOrderService.LoadByItemAsync(item.Id.Value, WarehouseFrom.Id.Value, WarehouseTo.Id.Value);
            inputModel = inputModel.Where(x => x.Id != Model.Id).ToList();

            if (inputModel.Count > 0)
            {
                ViewParams["InputModel"] = inputModel;
                
                _navigationExplorer.ShowExistingTransferOrderItems();
                
                return true;
            }
        }

        return true;
    }

    public async Task<bool> QuickSave()
    {
        // When validation fails, it returns without saving anything.
        if (!ValidateCanSave())
        {
            return true;
        }

        // Captured before saving, because the Id is overwritten with the server result two lines
        // below.
        bool isNew = Id == null;
        Wait(true);
        // Empty placeholder rows are left out of the saved draft.
        Model.Items = OrderItems.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList();
        var model = Model;
        var result = await _transferOrderService.SaveDraft(Model);
        Id = model.Id = result;

        if (isNew)
        {
            // Files attached before the first save can only be uploaded once the order has an Id.
            await UploadAttachedQueue(Model.Id);
        }

        // Reloads the saved order before the busy indicator is turned off.
        await RefreshDataInternal(false);
        Wait(false);
        return true;
    }

    protected override void AttachEvents()
    {
        base.AttachEvents();

        // The handlers are registered with this view model as the recipient, linking the shipped,
        // received and stock-suggestion messages to this editor.
        Messenger.Register<long>(EventMessageTypes.TransferOrderShipped, ShippedTransferOrder, this);
        Messenger.Register<long>(EventMessageTypes.TransferOrderReceived, ReceivedTransferOrder, this);
        Messenger.Register<IList<WarehouseTransferItemDto>>(EventMessageTypes.TransferOrderStockSuggested, AddSuggestItems, this);

        // Removed again in DestroyInternal, but only while ColumnSelector is not null.
        _formBuilderSettingsManager.FormBuilderSettingsViewModel.RaiseDisplayNameEvent.Add(ColumnSelector.RaiseDisplayNameEventHandler);
        OrderAllocationPanelViewModel.PrintAllocationInfo.Add(PrintAllocationInfo);
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();

        // Each child panel is destroyed, its Saved handler detached, and the reference cleared, so
        // a second destroy call skips it.
        if (TransferOrderActionsManagerPanelViewModel != null)
        {
            TransferOrderActionsManagerPanelViewModel.Destroy();
            TransferOrderActionsManagerPanelViewModel.Saved -= TransferOrderActionsManagerPanelViewModel_Saved;
            TransferOrderActionsManagerPanelViewModel = null;
        }

        if (TransferRequestsListDetailedPanelViewModel != null)
        {
            TransferRequestsListDetailedPanelViewModel.Destroy();
            TransferRequestsListDetailedPanelViewModel.Saved -= TransferRequestsListDetailedPanelViewModel_Saved;
            TransferRequestsListDetailedPanelViewModel = null;
        }

        if (SaleOrderMarkerWizardPanelViewModel != null)
        {
            SaleOrderMarkerWizardPanelViewModel.Destroy();
            SaleOrderMarkerWizardPanelViewModel = null;
        }
        
        if (ItemListDetailedPanelViewModel != null)
        {
            ItemListDetailedPanelViewModel.Destroy();
            ItemListDetailedPanelViewModel.Saved -= ItemListDetailedPanelViewModel_Saved;
            ItemListDetailedPanelViewModel = null;
        }
        
        if (AttachFilesList != null)
        {
            AttachFilesList?.Destroy();
            AttachFilesList = null;
        }
        
        // The display-name handler is detached before ColumnSelector itself is destroyed at the
        // end.
        if (ColumnSelector != null)
        {
            _formBuilderSettingsManager.FormBuilderSettingsViewModel.RaiseDisplayNameEvent.Remove(ColumnSelector.RaiseDisplayNameEventHandler);
        }
        
        if (OrderAllocationPanelViewModel != null)
        {
            OrderAllocationPanelViewModel.Destroy();
            OrderAllocationPanelViewModel.PrintAllocationInfo.Remove(PrintAllocationInfo);
            OrderAllocationPanelViewModel = null;
        }
        
        ColumnSelector?.Destroy();
    }

}
