/*
 * Handles scanning for the pick order edit screen. It opens either a scan dialog or a scan history
 * panel for the order's rows, then applies the returned scans onto matching rows and saves them.
 * Both scan entry points first check changed locations, then validate and save new rows, because
 * the scan input reads each row's Id. Applied scans add to ScannedQty, copy it into PickedQty and
 * may replace packing, expiration and location. PickAndShip runs a chain of checks and
 * confirmations before saving as Picked, while the other pick methods only pass flags to
 * PickInternal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.PickOrder;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.PickOrder.Enums;
using OMS.Models.Shared.ScanLogHistory;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.User;
using OMS.Navigation;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Item.ScanItems;
using OMS.Remote.Services.Orders.PickOrder;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Primitives.Scalar.SerialNumbers;
using OMS.Utils;
using OMS.View.Core.Extensions;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers.CustomOrderData;
using OMS.ViewModels.Item.ScanLogHistory.DetailedPanels;
using OMS.ViewModels.Item.ScanLogHistory.DetailedPanels.Models;
using Task = System.Threading.Tasks.Task;

namespace OMS.ViewModels.PickOrder.Edit;
using Dictionary = OMS.Resources.Dictionary;

public partial class PickOrderEditViewModel : EditWithCustomDataViewModel<PickOrderModel>
{
    /// <summary>
    /// Runs when the detailed panel reports added items; being async void, any exception from
    /// Update or SaveAndReload is not returned to the raiser.
    /// </summary>
    private async void ScanItemsDetailedPanelViewModelOnAddedItems(object? sender, EventArgs e)
    {
        var outputItems = ScanItemsDetailedPanelViewModel.OutputItems;
        if (outputItems.Count == 0)
        {
            return;
        }

        // Asked once before the loop, so the answer applies to every log; Yes is passed to Update
        // as its second argument.
        var res = _messageDialog.Show(Dictionary.m_wantToOverrideItemDescription, MessageType.Question, MessageBoxButton.YesNo);
        var validItems = new List<ScanExceptionDto>();

        foreach (var log in outputItems)
        {
            // Only the first row with the same ItemId gets the log's quantity, for example null
            // plus 3 gives 3; logs with no matching row are dropped and never sent to Update.
            var item = Items.FirstOrDefault(x => x.Model.ItemId == log.ItemId);
            if (item != null)
            {
                validItems.Add(log);
                item.ScannedQty = (item.ScannedQty ?? 0m) + log.ScannedQty;
                // Retargets the log from the item to this pick order row, so the update is
                // recorded against the row.
                log.EntityType = BusinessObjectType.PickOrderItem;
                log.EntityId = item.Model.Id!.Value;
            }
        }

        // When no log matched a row, nothing is updated or reloaded.
        if (validItems.Count > 0)
        {
            await _scanLogService.Update(validItems, res == MessageBoxResult.Yes, false);
            await SaveAndReload();
        }
    }

    /// <summary>
    /// Returns false while Items is null. Otherwise, besides the base check, every non-header row
    /// must be error free or fall under the over-pick exception below.
    /// </summary>
    private bool BaseCanSave(BaseChildControl window)
    {
        if (Items == null)
        {
            return false;
        }

        return base.CanSave(window)
               && Items.Where(x => !x.IsHeader).All(x =>
               {
                   // Tolerates a row whose single error comes from picking more than ordered, but
                   // only when split suggestion is on, over-picking is off and CheckPickQty(true)
                   // passes; short-circuiting means CheckPickQty runs only for rows meeting the
                   // earlier conditions.
                   var isHaveExceptItemHasErrors = PickOrderSuggestSplitOrderedQtyForOverPicking
                                                   && PickOrderAllowPickMoreThanOrderQty == false
                                                   && x.GetValidationManager().GetAllErrors().Count == 1
                                                   && x.PickedQty > x.Qty
                                                   && CheckPickQty(true);

                   return !x.HasErrors || isHaveExceptItemHasErrors;
               });
    }

    /// <summary>
    /// Same preparation as OpenScanItems, but builds item-level entries with the original picked
    /// quantity and shows them in the detailed panel instead of navigating.
    /// </summary>
    private async void ScanItemsHistory()
    {
        if (await CheckChangedItemLocations() == false)
        {
            return;
        }

        // A null order Id means the order was never saved, so the rows cannot yet be referenced by
        // Id.
        if (Model.Id == null || Items.Any(x => x.IsNewItem))
        {
            var valid = CheckNewItems();

            if (!valid)
            {
                return;
            }

            await SaveAndReload();
        }

        // OriginalPickedQty and the Ids are read with ! and Value, which throws for any row where
        // they are still null.
        var scanItems = Items.Select(x => new ScanItemModel()
        {
            BusinessObjectType = BusinessObjectType.Item,
            ItemId = x.Model.ItemId!.Value,
            Name = x.Model.ItemSku,
            Description = x.Descriptions.FirstOrDefault(d => d.ShowAsDefault)?.Text,
            OrderQty = x.OriginalPickedQty!.Value,
            EntityId = x.Model.Id!.Value,
            EntityType = BusinessObjectType.PickOrderItem,
            UnitOfMeasure = x.SelectedUnitOfMeasure,
        }).ToList();

        // CanApply is true only while the order status is Pending.
        ScanItemsInputModel scanItemsModel = new()
        {
            Items = scanItems,
            EntityType = BusinessObjectType.PickOrderItem,
            WarehouseId = Warehouse?.Id,
            OrderId = Model.Id.Value,
            OrderType = BusinessObjectType.PickOrder,
            CanApply = Model.Status == PickOrderStatus.Pending,
        };

        ScanItemsDetailedPanelViewModel.Show(scanItemsModel);
    }

    /// <summary>
    /// Waits 50 ms, then refreshes the view on the synchronization context captured at call time,
    /// so it must be started from the UI thread.
    /// </summary>
    private async void RefreshView()
    {
        await Task.Delay(50).ContinueWith(_ =>
        {
            OrderItemsView.Refresh();
        }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
    }

    /// <summary>
    /// Sends the input through ViewParams, opens the scan screen and reads back at most one result;
    /// a null result leaves the rows unchanged.
    /// </summary>
    private async void OpenScanItems()
    {
        if (await CheckChangedItemLocations() == false)
        {
            return;
        }

        if (Model.Id == null || Items.Any(x => x.IsNewItem))
        {
            var valid = CheckNewItems();

            if (!valid)
            {
                return;
            }

            await SaveAndReload();
        }

        // Unlike the history input, each entry carries the ordered Qty, location, packing, ship
        // orders and the current ScannedQty.
        var scanItems = Items.Select(x => new ScanItemModel()
        {
            BusinessObjectType = BusinessObjectType.PickOrderItem,
            ItemId = x.Model.ItemId!.Value,
            Name = x.Model.ItemSku,
            Description = x.Descriptions.FirstOrDefault(d => d.ShowAsDefault)?.Text,
            OrderQty = x.Qty,
            EntityId = x.Model.Id!.Value,
            EntityType = BusinessObjectType.PickOrderItem,
            Location = x.Model.InventoryLocation,
            UnitOfMeasure = x.SelectedUnitOfMeasure,
            CasePack = x.CasePack,
            QtyCasePack = x.QtyCasePack,
            CasePerPallet = x.CasePerPallet,
            NumberOfPallets = x.NumberOfPallets,
            ShipOrders = x.ShipOrders?.ToList(),
            ScannedQty = x.ScannedQty,
        }).ToList();

        ScanItemsInputModel scanItemsModel = new()
        {
            Items = scanItems,
            EntityType = BusinessObjectType.PickOrderItem,
            WarehouseId = Warehouse?.Id,
            OrderId = Model.Id.Value,
            OrderType = BusinessObjectType.PickOrder,
            CanApply = Model.Status == PickOrderStatus.Pending,
        };

        // The input travels through the shared ViewParams under the InputModel key rather than as
        // a call argument.
        ViewParams["InputModel"] = scanItemsModel;
        var result = _navigationExplorer.ShowScanItems().GetOutputResult<ScanItemModel>();
        if (result != null)
        {
            await ApplyScannedItems(new List<ScanItemModel> { result });
        }
    }

    /// <summary>
    /// Scanning is offered only while the order is Pending.
    /// </summary>
    private bool CanOpenScanItems()
    {
        return Model.Status == PickOrderStatus.Pending;
    }

    /// <summary>
    /// Loads serial numbers one row at a time for non-empty rows. The flag is only ever set here,
    /// never cleared. Tags are appended, so a second call adds duplicates.
    /// </summary>
    private async Task InitSerialNumbers()
    {
        foreach (var pickOrderItem in Items.Where(x => x.IsEmptyItem == false))
        {
            if (pickOrderItem.SelectedItem.AdditionalInfo.Trackable)
            {
                _hasSerializedItem = true;
            }

            var serialNumbers = await _serialNumbers.Value(pickOrderItem.Model.Id!.Value);
            pickOrderItem.Tags ??= new ObservableCollection<TagModel>();
            pickOrderItem.Tags.AddRange(serialNumbers.Select(Tags.CreateNotForSave));
        }
    }

    private async Task ApplyScannedItems(IList<ScanItemModel> results)
    {
        // The whole batch is ignored if any result targets something other than a pick order row.
        if (results.Any(x => x.EntityType != BusinessObjectType.PickOrderItem))
        {
            return;
        }

        // Take(1) means a single scan never spreads over several rows; once a row counts as fully
        // scanned, the next unfinished row with that item is used.
        foreach (var result in results)
        {
            // Only the first matching row that is not fully scanned receives the whole scanned
            // quantity.
            var item = Items.Where(x => x.Model.ItemId == result.ItemId && !x.IsFullyScanned()).Take(1).ToList();
            foreach (var itemViewModel in item)
            {
                // For example, null plus 5 gives ScannedQty 5 and PickedQty 5; a later scan of 2
                // gives 7.
                itemViewModel.ScannedQty ??= 0.0m;
                itemViewModel.ScannedQty += result.ScannedQty;
                itemViewModel.PickedQty = itemViewModel.ScannedQty;
                itemViewModel.UpdatePackingInfo(result.QtyCasePack, result.CasePack, result.CasePerPallet, result.NumberOfPallets);

                // The date is replaced when the row has none, even by a null result date, or when
                // the result date is later, so the latest date wins.
                if (itemViewModel.ExpirationDate == null || (result.ExpirationDate != null && itemViewModel.ExpirationDate < result.ExpirationDate))
                {
                    itemViewModel.Model.ExpirationDate = result.ExpirationDate;
                    itemViewModel.RaisePropertyChanged(() => itemViewModel.ExpirationDate);
                }

                itemViewModel.CheckScannedQty();
                itemViewModel.CalculateCasesByQty();

                // A location is loaded only when the result names one with an Id different from
                // the row's. Otherwise the order's locations are only revalidated.
                if (result.Location != null && result.Location.Id.HasValue && result.Location.Id != itemViewModel.InventoryLocation?.Id)
                {
                    var location = await itemViewModel.LoadInventoryLocation(result.Location);
                    itemViewModel.InventoryLocation = location;
                }
                else
                {
                    ValidateInventoryLocations();
                }

                // Each affected row is saved on its own under the order Id, and the order Id must
                // already be set here.
                await _pickOrderItemService.Save(itemViewModel.Model, Model.Id!.Value);
            }
        }
    }

    /// <summary>
    /// Each check or confirmation can abort with false before anything is saved. Only non-empty
    /// rows, with their custom data mapped in, replace Model.Items.
    /// </summary>
    private async Task<bool> PickAndShip(BaseChildControl window)
    {
        if (CheckPickQty(false) == false)
        {
            return false;
        }

        if (CheckProcessedInvoiceItems() == false)
        {
            return false;
        }

        if (_settings.ShowWarningIfPickerNotAssigned && PickUsers.IsEmpty())
        {
            var messageResult = _messageDialog.Show(Dictionary.m_AreYouSureToPickWithoutPicker, MessageType.Info, MessageBoxButton.OKCancel);
            if (messageResult == MessageBoxResult.Cancel)
            {
                return false;
            }
        }

        var notEmptyItems = Items.Where(x => x.IsEmptyItem == false).ToList();
        // Warns when any non-empty row has no location, or uses a from-stock location for an
        // inventory or assembly item with a positive picked quantity.
        if (notEmptyItems.Count(x => x.InventoryLocation is null || (x.InventoryLocation.IsUseFromStock && x.PickedQty > 0m && x.IsInventoryOrAssemblyItem)) > 0)
        {
            var messageResult = _messageDialog.Show("Please Note: The system will auto-allocate based on company-defined location priority settings.", MessageType.Warning, MessageBoxButton.OKCancel);
            if (messageResult == MessageBoxResult.Cancel)
            {
                return false;
            }
        }

        if (await CheckChangedItemLocations() == false)
        {
            return false;
        }

        var items = new List<PickOrderItemModel>();
        foreach (var item in notEmptyItems)
        {
            var model = item.Model;
            CustomOrderDataManager.MapCustomOrderDataToModel(model, item);
            items.Add(model);
        }

        Model.Items = items;

        // Ship orders are collected across rows and deduplicated by Id; the last SaveBase argument
        // is true when at least one exists.
        var shipOrders = Model.Items.SelectMany(x => x.ShipOrders).DistinctBy(x => x.Id).ToList();

        await SaveBase(window, PickOrderStatus.Picked, PickOrderSubStatus.Pending, shipOrders.Count > 0);

        return true;
    }

    /// <summary>
    /// Plain pick: no pallet assignment and no split.
    /// </summary>
    private async Task<bool> Pick(BaseChildControl window)
    {
        return await PickInternal(window, false, false);
    }

    /// <summary>
    /// Same as Pick, but asks PickInternal to assign a pallet.
    /// </summary>
    private async Task<bool> PickAndAssignPallet(BaseChildControl window)
    {
        return await PickInternal(window, true, false);
    }

    /// <summary>
    /// Same as Pick, but asks PickInternal to split the order.
    /// </summary>
    private async Task<bool> PickAndSplit(BaseChildControl window)
    {
        return await PickInternal(window, false, true);
    }
}
