using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using OMS.Utils;
using OMS.Domain.Models.PickOrder;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.PickOrder;
using OMS.Models.Shared.PickOrder.Enums;
using OMS.Models.Shared.PickOrder.Params;
using OMS.Models.Shared.ShipOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Managers.CustomOrderData;
using OMS.ViewModels.Orders.ViewItemsPanel.Models;
using OMS.ViewModels.PickOrder.Edit.DetailedPanels.Models;
using OMS.ViewModels.SaleOrder.List.UnreserveSaleOrderItems.Models;
using EventMessageTypes = OMS.Utils.Helpers.Messenger.EventMessageTypes;

namespace OMS.ViewModels.PickOrder.Edit;

public partial class PickOrderEditViewModel
{
    #region Verification state

    /// <summary>
    /// The order is in the quality-control part of its life: waiting for a checker or being checked,
    /// with QC verification turned on for the company.
    /// </summary>
    public bool IsQCVerificationMode => IsQCVerificationEnabled
                                        && (Model?.SubStatus == PickOrderSubStatus.AwaitingVerification
                                            || Model?.SubStatus == PickOrderSubStatus.InChecking);

    /// <summary>
    /// Lines can be ticked as verified only while a checker is checking the order.
    /// </summary>
    public bool IsAllowVerification => IsQCVerificationMode && Model?.SubStatus == PickOrderSubStatus.InChecking;

    public bool ShowVerifiedColumn => IsQCVerificationMode || Model?.SubStatus == PickOrderSubStatus.Verified;

    /// <summary>
    /// The draft button sends the order to QC while picking and back to the picker while checking;
    /// its caption is the one configured in the form builder for that step.
    /// </summary>
    public string SaveDraftButtonDisplayName => IsQCVerificationMode
        ? PickOrderFormBuilderSettings?.SaveDraftAndSendBackBtnName?.DisplayName
        : PickOrderFormBuilderSettings?.SaveDraftAndSendToQCBtnName?.DisplayName;

    /// <summary>
    /// Sets the status caption from the form builder names of the pick statuses; a status with no
    /// configured name shows its own description.
    /// </summary>
    private void UpdateStatusDisplayName()
    {
        var settings = PickOrderFormBuilderSettings;
        string name = null;

        if (Model != null)
        {
            name = Model.SubStatus switch
            {
                PickOrderSubStatus.AwaitingVerification => settings?.AwaitingVerificationStatusName?.DisplayName,
                PickOrderSubStatus.InChecking => settings?.InCheckingStatusName?.DisplayName,
                PickOrderSubStatus.Verified => settings?.VerifiedStatusName?.DisplayName,
                _ => null
            };

            name ??= Model.Status switch
            {
                PickOrderStatus.ReadyToPick => settings?.ReadyToPickStatusName?.DisplayName,
                PickOrderStatus.InProgress => settings?.InProcessStatusName?.DisplayName,
                PickOrderStatus.Picked => settings?.PickedStatusName?.DisplayName,
                PickOrderStatus.Closed => settings?.ClosedStatusName?.DisplayName,
                _ => null
            };

            if (string.IsNullOrWhiteSpace(name))
            {
                name = Model.Status.GetEnumDescription();
            }
        }

        _statusDisplayName = name;
        RaisePropertyChanged(() => StatusDisplayName);
    }

    /// <summary>
    /// Loads the form builder settings when they are not loaded yet. Gives whether the pick order
    /// settings are there.
    /// </summary>
    private async Task<bool> HandleLoadSettings()
    {
        if (_formBuilderSettingsManager.FormBuilderSettingsViewModel == null)
        {
            await _formBuilderSettingsManager.Initialize();
        }

        return PickOrderFormBuilderSettings != null;
    }

    #endregion

    #region Refresh

    /// <summary>
    /// Reloads the order from the server and rebuilds the lines, keeping the screen's filters,
    /// sorting and settings.
    /// </summary>
    private async Task RefreshInternal()
    {
        if (!Id.HasValue)
        {
            return;
        }

        Wait();

        Model = await _service.Get(Id.Value);

        var items = Model.Items.Select(CreatePickOrderItemViewModel).ToList();
        Items = new ObservableRangeCollection<PickOrderItemViewModel>(items);

        var customFieldAfterColumnName = (PickOrderFormBuilderSettings as OMS.ViewModels.Core.Settings.FormBuilder.Types.IFormBuilderGroupParentViewModel)?.GetPutCustomFieldAfterColumnName();
        if (string.IsNullOrEmpty(customFieldAfterColumnName))
        {
            customFieldAfterColumnName = AreaDictionaryName;
        }

        CustomOrderDataManager.MapCustomOrderDataToViewModel(this, Items, customFieldAfterColumnName);

        OrderItemsView = CollectionViewSource.GetDefaultView(Items);
        OrderItemsView.Filter = FilterItems;

        if (IsSortedByCategory)
        {
            await ApplyCategorySort();
        }

        UpdateRouteInfo();

        IsAllowUpdate = Model.Status != PickOrderStatus.Closed && Model.SubStatus != PickOrderSubStatus.InProcess;
        UpdateStatusDisplayName();

        RaisePropertiesChanged();
        RaiseCanExecuteChanged();

        Wait(false);

        await InitSerialNumbers();
        ColumnSelector.Refresh();
    }

    #endregion

    #region Saving

    /// <summary>
    /// Saves the order with the given status through the server's save-and-process, or its
    /// process-and-split when the ship orders are to be split. When the server asks for increased,
    /// decreased or not processed lines to be resolved, the matching panel is opened with the next
    /// action to take, and its Saved handler calls this again. On success the linked ship orders are
    /// shipped (shipShipOrders), pallets are assigned (assignPallets), and the screen is reloaded
    /// (reloadAfterSave), kept (keepOpen) or closed.
    /// </summary>
    private async Task<bool> SaveBase(BaseChildControl window, PickOrderStatus status, PickOrderSubStatus subStatus,
        bool shipShipOrders = false, bool assignPallets = false, bool splitShipOrder = false, bool forceClosePickOrder = false,
        bool reloadAfterSave = false, bool keepOpen = false)
    {
        var nextAction = status == PickOrderStatus.Closed ? ActionsManagerNextAction.ClosePickOrder
            : shipShipOrders ? ActionsManagerNextAction.ReprocessPickOrder
            : splitShipOrder ? ActionsManagerNextAction.RepickPickOrder
            : assignPallets ? ActionsManagerNextAction.MarkPickOrderItemsNotReserved
            : ActionsManagerNextAction.RePickShipOrderItems;

        Wait();
        try
        {
            var itemModels = new List<PickOrderItemModel>();
            foreach (var item in Items.Where(x => !x.IsEmptyItem))
            {
                var model = item.Model;
                CustomOrderDataManager.MapCustomOrderDataToModel(model, item);
                itemModels.Add(model);
            }

            Model.Items = itemModels;
            Model.SubStatus = subStatus;

            SaveAndProcessResult = splitShipOrder
                ? await _service.ProcessAndSplit(Model, status, SkipValidateDecreaseItems, SkipValidateNotReservedItems, SplitShippingZone?.Id)
                : await _service.SaveAndProcess(Model, status, SkipValidateDecreaseItems, SkipValidateNotReservedItems);
        }
        finally
        {
            Wait(false);
        }

        var result = SaveAndProcessResult;
        if (result == null)
        {
            return false;
        }

        if (result.PickOrderId.HasValue)
        {
            Model.Id = Id = result.PickOrderId;
        }

        // With forceClosePickOrder the lines were already handled in a panel, so none is opened
        // again.
        if (!forceClosePickOrder && ShowResolvePanel(result, nextAction))
        {
            return false;
        }

        if (result.HasError)
        {
            var errors = new[] { result.IncreaseItemsErrorAction, result.DecreaseItemsErrorAction, result.NotProcessedItemsErrorAction }
                .Where(x => !string.IsNullOrEmpty(x));
            _messageDialog.Show(string.Join(Environment.NewLine, errors), MessageType.Error);
            return false;
        }

        await TriggerSplitPickOrderAutoPrintAsync(result, _settings);

        if (shipShipOrders)
        {
            await ShipLinkedShipOrders();
        }

        if (assignPallets)
        {
            AssignPalletsToShipOrders();
        }

        SkipValidateDecreaseItems = false;
        SkipValidateNotReservedItems = false;
        SaveAndProcessResult = null;

        Messenger.Send(EventMessageTypes.PickOrderUpdated, true);

        if (reloadAfterSave)
        {
            await RefreshInternal();
            return true;
        }

        if (!keepOpen)
        {
            CloseEditor(window);
        }

        return true;
    }

    /// <summary>
    /// Opens the panel for the first kind of lines the server wants resolved. Gives false when
    /// nothing is to be resolved.
    /// </summary>
    private bool ShowResolvePanel(ProcessPickOrderResult result, ActionsManagerNextAction nextAction)
    {
        if (result.NeedToResolveIncreasedItems && !result.IncreaseItemsCompanySettingsDisabled)
        {
            BulkIncreasePickOrderItemsPanel.Show(new BulkIncreasePickOrderItemsPanelModel
            {
                PickOrderId = Model.Id,
                ActionsManagerNextAction = nextAction,
                SelectedPickOrderItems = Model.Items
            });
            return true;
        }

        if (result.NeedToResolveDecreaseItems && !result.DecreaseItemsCompanySettingsDisabled)
        {
            // The lines picked below their allocation release the rest of their sale and transfer
            // lines.
            var decreasedLines = Model.Items.Where(x => !x.IsNotReservedItem && x.PickedQty.GetValueOrDefault() < x.AllocatedQty).ToList();
            var unreserveItems = decreasedLines.SelectMany(x => x.SaleOrderItemIds ?? new List<long>())
                .Select(x => new UnreserveOrderItemsPanelItemModel { SaleOrderItemId = x })
                .Concat(decreasedLines.SelectMany(x => x.TransferOrderItemIds ?? new List<long>())
                    .Select(x => new UnreserveOrderItemsPanelItemModel { TransferOrderItemId = x }))
                .ToList();

            UnreserveOrderItemsPanelViewModel.Show(new UnreserveOrderItemsPanelModel
            {
                PickOrderId = Model.Id,
                ActionsManagerNextAction = nextAction,
                Items = unreserveItems
            });
            return true;
        }

        if (result.NeedToResolveNotProcessedItems && !result.NotProcessedItemsCompanySettingsDisabled)
        {
            OrderListViewItemsPanelViewModel.Show(new OrderListViewItemsPanelModel
            {
                PickOrderId = Model.Id,
                SaleOrderIds = Model.SaleOrders?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList(),
                TransferOrderIds = Model.TransferOrders?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList(),
                ShipOrderIds = ShipOrders?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList(),
                ActionsManagerNextAction = nextAction,
                SelectedPickOrderItems = Model.Items
            });
            return true;
        }

        return false;
    }

    /// <summary>
    /// Ships the ship orders linked to the lines, as shipped by this pick order, and shows the
    /// errors the server gives back.
    /// </summary>
    private async Task ShipLinkedShipOrders()
    {
        var shipOrderIds = Model.Items.Where(x => x.ShipOrders != null).SelectMany(x => x.ShipOrders)
            .Where(x => x.Id.HasValue).Select(x => x.Id!.Value).Distinct().ToList();
        if (shipOrderIds.Count == 0)
        {
            return;
        }

        var results = await _shipOrderService.BulkShip(new BulkShipShipOrdersModel
        {
            Ids = shipOrderIds,
            ShipByPickOrderId = Model.Id,
            ActionIdentifier = Guid.NewGuid()
        });

        var errors = results.SelectMany(x => x.Errors ?? new List<string>()).ToList();
        if (errors.Count > 0)
        {
            _messageDialog.Show(string.Join(Environment.NewLine, errors), MessageType.Error);
        }
    }

    /// <summary>
    /// Opens the bulk pallet assignment for the ship orders linked to the lines, in the order's
    /// warehouse and for its customers.
    /// </summary>
    private void AssignPalletsToShipOrders()
    {
        if (ShipOrders == null || ShipOrders.Count == 0 || Warehouse?.Id == null)
        {
            return;
        }

        ViewParams["Ids"] = ShipOrders.Select(x => new NameDto { Id = x.Id, Name = x.Name }).ToList();
        ViewParams["Warehouse"] = Warehouse.Id.Value;
        ViewParams["IsShipped"] = false;
        ViewParams["CustomerId"] = (IList<long>)Customers.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();

        _navigationExplorer.ShowBulkAssignPalletDialog();
    }

    private void CloseEditor(BaseChildControl window)
    {
        // A dialog hands back the order's id, which the point of sale's quick save reads as its pick order.
        var closed = new OMS.View.Core.Models.CloseParameter { Result = Model.Id };
        if (window is null)
        {
            NavigationManager.CloseOwnerByViewModel(this, closed);
        }
        else
        {
            NavigationManager.CloseWindow(window, closed);
        }
    }

    /// <summary>
    /// Checks the lines before a save: the stock of changed locations and the lines' own rules. A
    /// line picked below its allocation (unless skipValidateDecreaseItems) and a line with no stock
    /// reserved (unless skipValidateNotReservedItems) go on only when the user agrees.
    /// </summary>
    private Task<bool> Validation(bool skipValidateDecreaseItems, bool skipValidateNotReservedItems)
    {
        if (Items == null)
        {
            return Task.FromResult(false);
        }

        ValidateInventoryLocations();

        var lines = Items.Where(x => !x.IsEmptyItem && !x.IsHeader).ToList();
        if (lines.Any(x => x.HasErrors))
        {
            return Task.FromResult(false);
        }

        if (!skipValidateDecreaseItems && lines.Any(x => !x.IsNotReservedItem && x.PickedQty.HasValue && x.PickedQty < x.AllocatedQty)
            && _messageDialog.Show("Some items are picked below the allocated qty. Do you want to continue?", MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
        {
            return Task.FromResult(false);
        }

        if (!skipValidateNotReservedItems && lines.Any(x => x.IsNotReservedItem)
            && _messageDialog.Show("Some items are not reserved. Do you want to continue?", MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
        {
            return Task.FromResult(false);
        }

        return Task.FromResult(true);
    }

    #endregion

    #region Picking

    /// <summary>
    /// Picking needs an open order the user may change, with lines that pass their checks.
    /// </summary>
    private bool CanPick(BaseChildControl window)
    {
        return Model != null
               && IsAllowUpdate
               && Status != PickOrderStatus.Picked
               && Status != PickOrderStatus.Closed
               && BaseCanSave(window);
    }

    /// <summary>
    /// Runs the same checks as picking and shipping, then saves the order as picked; assignPallet
    /// opens the pallet assignment afterwards and split splits the ship orders by what was picked.
    /// </summary>
    private async Task<bool> PickInternal(BaseChildControl window, bool assignPallet, bool split)
    {
        if (!CheckPickQty(false))
        {
            return false;
        }

        if (!CheckProcessedInvoiceItems())
        {
            return false;
        }

        if (_settings.ShowWarningIfPickerNotAssigned && (PickUsers == null || PickUsers.Count == 0))
        {
            if (_messageDialog.Show(Resources.Dictionary.m_AreYouSureToPickWithoutPicker, MessageType.Info, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                return false;
            }
        }

        if (!await CheckChangedItemLocations())
        {
            return false;
        }

        return await SaveBase(window, PickOrderStatus.Picked, PickOrderSubStatus.Pending, assignPallets: assignPallet, splitShipOrder: split);
    }

    #endregion

    #region Quality control

    private bool CanSendToQC(BaseChildControl window)
    {
        return IsQCVerificationEnabled && Model?.Id != null && Status == PickOrderStatus.InProgress
               && Model.SubStatus != PickOrderSubStatus.AwaitingVerification && Model.SubStatus != PickOrderSubStatus.InChecking;
    }

    private bool CanStartChecking(BaseChildControl window)
    {
        return IsQCVerificationEnabled && Model?.Id != null && Model.SubStatus == PickOrderSubStatus.AwaitingVerification;
    }

    private bool CanSaveVerification(BaseChildControl window) => IsAllowVerification && Model?.Id != null;

    private bool CanCompleteVerification(BaseChildControl window) => IsAllowVerification && Model?.Id != null;

    /// <summary>
    /// Hands the picked order to quality control and reloads it.
    /// </summary>
    private async Task<bool> SendToQC(BaseChildControl window)
    {
        if (!await CheckChangedItemLocations())
        {
            return false;
        }

        var sent = await _service.SendToQC(Model.Id!.Value);
        if (sent)
        {
            await RefreshInternal();
        }

        return sent;
    }

    /// <summary>
    /// Starts checking the order with the current user as checker, and reloads it.
    /// </summary>
    private async Task<bool> StartChecking(BaseChildControl window)
    {
        var started = await _service.StartChecking(Model.Id!.Value, true);
        if (started)
        {
            await RefreshInternal();
        }

        return started;
    }

    private VerifyPickOrderItemModel[] GetVerifiedLines()
    {
        return Items.Where(x => !x.IsHeader && !x.IsEmptyItem && x.Model.Id != null)
            .Select(x => new VerifyPickOrderItemModel { PickOrderItemId = x.Model.Id!.Value, Verified = x.Verified })
            .ToArray();
    }

    /// <summary>
    /// Stores which lines the checker has verified so far.
    /// </summary>
    private async Task<bool> SaveVerification(BaseChildControl window)
    {
        var saved = await _service.SaveVerification(new SaveVerificationModel
        {
            PickOrderId = Model.Id!.Value,
            Items = GetVerifiedLines()
        });

        if (saved)
        {
            _sendNotificationManager.Success(Resources.Dictionary.i_Success);
        }

        return saved;
    }

    /// <summary>
    /// Completes the check. When the server reports lines that are not verified, they are named and
    /// the order stays open; otherwise the order is reloaded.
    /// </summary>
    private async Task<bool> CompleteVerification(BaseChildControl window)
    {
        var result = await _service.CompleteVerification(new CompleteVerificationModel
        {
            PickOrderId = Model.Id!.Value,
            Items = GetVerifiedLines()
        });

        if (result.HasUnverifiedItems)
        {
            var lines = Items.Where(x => x.Model.Id.HasValue && result.UnverifiedItemIds?.Contains(x.Model.Id.Value) == true)
                .Select(x => x.RowOrderNumber?.ToString() ?? x.ItemName);
            _messageDialog.Show($"Some items are not verified: {string.Join(", ", lines)}", MessageType.Warning);
            return false;
        }

        await RefreshInternal();
        return true;
    }

    /// <summary>
    /// Saves the order as a draft in process, then sends it to quality control.
    /// </summary>
    private async Task<bool> SaveDraftAndSendToQC(BaseChildControl window)
    {
        if (!await SaveBase(window, PickOrderStatus.InProgress, Model.SubStatus, keepOpen: true))
        {
            return false;
        }

        return await SendToQC(window);
    }

    /// <summary>
    /// Stores the checker's verification, then sends the order back to the picker.
    /// </summary>
    private async Task<bool> SaveDraftAndSendBack(BaseChildControl window)
    {
        if (!await SaveVerification(window))
        {
            return false;
        }

        var sentBack = await _service.SendBackToInProcess(Model.Id!.Value);
        if (sentBack)
        {
            await RefreshInternal();
        }

        return sentBack;
    }

    /// <summary>
    /// Turns the QC-required flag of the order over and reloads it when the server accepts.
    /// </summary>
    private async Task ToggleQcRequired()
    {
        if (Model?.Id == null)
        {
            return;
        }

        var model = new UpdateQcRequiredModel
        {
            PickOrderIds = new List<long> { Model.Id.Value },
            IsQcRequired = !Model.IsQcRequired
        };

        if (await _service.UpdateQcRequired(model))
        {
            await RefreshInternal();
        }
    }

    #endregion

    #region Order and line actions

    /// <summary>
    /// Deletes the saved order after the user confirms, and closes the screen.
    /// </summary>
    private async void DeleteOrder(BaseChildControl window)
    {
        if (!await _messageDialog.DeleteConfirmation())
        {
            return;
        }

        await _service.Delete(Model.Id!.Value);

        Messenger.Send(EventMessageTypes.PickOrderUpdated, true);
        CloseEditor(window);
    }

    /// <summary>
    /// Opens the actions manager to release the stock of the checked lines (or the selected line)
    /// from their sale order lines; its Saved handler releases the pick lines.
    /// </summary>
    private void UnReserveItem()
    {
        var selectedItems = OrderItemsView.OfType<PickOrderItemViewModel>().Where(x => x.Selected).ToList();
        if (selectedItems.Count == 0 && SelectedItem != null)
        {
            selectedItems.Add(SelectedItem);
        }

        var actions = selectedItems
            .Where(x => !x.IsEmptyItem && !x.Model.IsNotReservedItem && x.Model.SaleOrderItemIds?.Count == 1)
            .Select(x => new SaleOrderActionManagerInputModel
            {
                SaleOrderItemId = x.Model.SaleOrderItemIds.First(),
                SaleOrderItemIds = x.Model.SaleOrderItemIds,
                SaleOrderItemStatus = SaleOrderItemStatus.None,
                Action = ActionType.UnreserveItem,
                Qty = x.AllocatedQty,
                ActionDisplayName = ActionType.UnreserveItem.GetEnumDescription(),
                NextAction = ActionsManagerNextAction.RefreshOrder
            })
            .ToList();

        if (actions.Count == 0)
        {
            return;
        }

        SaleOrderActionsManagerPanelViewModel.Show(actions);
    }

    /// <summary>
    /// A line can be taken out of its sale order when it is the only selected line, is linked to
    /// exactly one sale order line and may still be changed.
    /// </summary>
    private bool CanDeleteLineItemFromSaleOrder()
    {
        return IsAllowUpdate && SelectedItem != null && !SelectedItem.IsEmptyItem && !SelectedItem.IsHeader
               && SelectedItem.Model.CanChange && SelectedItem.Model.SaleOrderItemIds?.Count == 1;
    }

    /// <summary>
    /// Substituting needs a saved order the user may change and a real line selected.
    /// </summary>
    private bool CanSubstituteItems()
    {
        return IsAllowUpdate && Model?.Id != null && SelectedItem != null && !SelectedItem.IsEmptyItem && !SelectedItem.IsHeader;
    }

    #endregion

    #region Reports

    /// <summary>
    /// Prints the pick list of the lines in the order they are shown, after saving an unsaved order
    /// or new lines.
    /// </summary>
    private async void PrintReportInternal(BaseChildControl window, bool quickPrint)
    {
        if (!Model.Id.HasValue || Items.Any(x => x.IsNewItem))
        {
            if (!CheckNewItems())
            {
                return;
            }

            await SaveAndReload();
        }

        var models = GetItemsInViewOrder().Select(x => x.Model).ToList();

        await _pickOrderPrintService.PrintReport(window, Model, models, quickPrint);
    }

    /// <summary>
    /// Prints the sale/purchase order address labels of the ship orders linked to the order, on the
    /// printer set for those labels.
    /// </summary>
    private async void PrintSoPoAddressLabel(BaseChildControl window)
    {
        var shipOrderIds = ShipOrders?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
        if (shipOrderIds == null || shipOrderIds.Count == 0)
        {
            return;
        }

        await _shipOrderLabelPrintHelper.PrintSoPoAddressLabels(window, shipOrderIds, null);
    }

    #endregion
}

public partial class PickOrderEditViewModel
{
    /// <summary>
    /// Opens the serial number scanning of a saved line and puts the number of serials scanned into
    /// the line's scanned quantity. The line's serial numbers are then loaded again through
    /// loadSerialNumbers and, cleaned by processBarcode, shown as the line's tags.
    /// </summary>
    private async Task<bool> ScanBarcodes(Func<string, string> processBarcode, string tagsKey, bool isPicked,
        Func<PickOrderItemViewModel, Task<IDictionary<long, IList<string>>>> loadSerialNumbers, bool refreshTags, PickOrderItemViewModel pickOrderItem)
    {
        if (pickOrderItem?.Model?.Id == null || Model.Id == null || pickOrderItem.ItemId == null)
        {
            return false;
        }

        ViewParams["PickOrderId"] = Model.Id.Value;
        ViewParams["PickOrderItemId"] = pickOrderItem.Model.Id.Value;
        ViewParams["ItemId"] = pickOrderItem.ItemId.Value;
        ViewParams["IsPicked"] = isPicked;
        ViewParams["OrderQty"] = pickOrderItem.PickedQty ?? pickOrderItem.QtyToPick;

        var result = _navigationExplorer.ShowBulkScanSerialNumbers();
        if (result?.Result != true)
        {
            return false;
        }

        pickOrderItem.ScannedQty = result.GetOutputResult<decimal>();

        if (refreshTags)
        {
            var serialNumbers = await loadSerialNumbers(pickOrderItem);
            var key = serialNumbers.ContainsKey(pickOrderItem.Model.Id.Value)
                ? pickOrderItem.Model.Id.Value
                : serialNumbers.Keys.FirstOrDefault();
            if (serialNumbers.TryGetValue(key, out var numbers))
            {
                pickOrderItem.Tags = new ObservableCollection<OMS.Models.Shared.Notes.TagModel>(numbers
                    .Select(processBarcode)
                    .Where(x => x != null)
                    .Select(OMS.Models.Shared.Notes.Tags.CreateNotForSave));
            }
        }

        _serialNumbers.Refresh();
        return true;
    }
}
