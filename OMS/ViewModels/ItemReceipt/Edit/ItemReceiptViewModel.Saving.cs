/*
 * Merges scanned items into receipt lines and handles validation, saving and panel save events for
 * the item receipt editor. Scanned logs become new or updated lines. The receipt is then saved,
 * the logs are linked back to the saved lines, and the receipt is reloaded. Save, quick save and
 * save-and-print share one flow: check partial receiving, then either save directly or first open
 * an order checklist, save through the save manager, log the checklist in the background and save
 * serial numbers. A panel's Saved event either triggers a save or copies costs onto lines.
 */
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using Microsoft.VisualStudio.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.ItemReceipt.Edit;

public partial class ItemReceiptViewModel :
    BaseOrderWithCustomDataViewModel<ItemReceiptModel, ItemReceiptItemModel, ItemReceiptItemViewModel>, IOrderViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<ItemReceiptModel>, IContainsMarkerDetailedPanel
{
    /// <summary>
    /// Loads item, pallet and default-location data for all logs once, then folds each log into a
    /// line. It saves without closing, writes the saved line ids onto the logs, reinitialises the
    /// receipt from the saved id and restores item images.
    /// </summary>
    private async Task ScanItemsDetailedPanelViewModelOnAddedItems()
    {
        var logs = ScanItemsDetailedPanelViewModel.OutputItems;
        // With no logs, nothing is marked changed and nothing is saved.
        if (logs.Count == 0)
        {
            return;
        }

        IsChanged = true;
        
        // Distinct ids mean several logs for one item load that item only once.
        var itemIds = logs.Where(x => x.ItemId.HasValue).Select(x => x.ItemId.Value).Distinct().ToList();
        
        var items = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel
        {
            Ids = itemIds,
            UomType = UnitOfMeasureBusinessObjectType.ItemReceipt,
            VendorId = SelectedVendor?.Id,
            WarehouseId = Warehouse?.Id
        });
        
        var palletsId = logs.Where(x => x.PalletId.HasValue).Select(x => x.PalletId.Value).Distinct().ToList();
        var pallets = await _palletService.LoadDtoByIdsAsync(palletsId);

        // Needs a selected warehouse with an id. These defaults are used only when a log merges
        // into a line that already has scanned quantity.
        var defaultLocations =
                await _inventoryLocationService.LoadDefaultByWarehouse(Warehouse.Id!.Value, itemIds, InventoryLocationsUsingType.SalesOrder);

        // Held true while lines are filled from logs and cleared before the save below.
        DontAutoCalculateCases = true;
        foreach (var log in logs)
        {
            // The first non-empty line for the item takes every log of that item, so repeated
            // scans accumulate on one line.
            var orderItem = Items.FirstOrDefault(x => !x.IsEmptyItem && x.Model.Item.Id == log.ItemId);
            
            if(orderItem is null)
            {
                // A new item fills the existing empty line, so Items must contain one at this
                // point.
                var item = items.First(x => x.Id == log.ItemId);
                orderItem = Items.First(x => x.IsEmptyItem);
                await orderItem.CreateItem(item, log, false);
                if (log.Location is not null)
                {
                    orderItem.SelectedLocation = log.Location.DeepClone();
                }
            }
            else
            {
                // For example, a line with ScannedQty 5 switches to the warehouse default
                // location, or to null if there is none. A line with 0 takes a copy of the log's
                // location.
                if (orderItem.ScannedQty > 0)
                {
                    orderItem.SelectedLocation = defaultLocations.FirstOrDefault(x => x.ItemId == orderItem.Model.Item?.Id);
                }
                else if (log.Location is not null)
                {
                    orderItem.SelectedLocation = log.Location.DeepClone();
                }
                
                // For example, 5 already scanned plus a log of 3 gives ScannedQty 8. ReceivedQty
                // is set to 8 as well, replacing any earlier received value.
                orderItem.ScannedQty = orderItem.ScannedQty + log.ScannedQty;
                orderItem.ReceivedQty = orderItem.ScannedQty;

                // Packaging values from the latest log overwrite the line's values before cases
                // are recalculated from the quantity.
                orderItem.Model.CasePack = log.CasePack;
                orderItem.Model.QtyCasePack = log.QtyCasePack;
                orderItem.Model.CasePerPallet = log.CasePerPallet;
                orderItem.Model.NumberOfPallets = log.NumberOfPallets;
                
                orderItem.CalculateCasesByQty();
            }

            // Keeps the scan log ids on the line model so the saved line refers to the logs that
            // built it.
            if (log.Id.HasValue)
            {
                orderItem.Model.LinkedScanLogIds.Add(log.Id.Value);
            }


            // The pallet is null when the log has no pallet or it was not loaded.
            var pallet = pallets.FirstOrDefault(x => x.Id == log.PalletId);
            TryUpdatePackingItems(orderItem, log, pallet);
        }

        // packing items for cases not supported at the moment
        PackingItems = PackingItems.Where(packing => !packing.IsCaseAllocation()).ToList();
        DontAutoCalculateCases = false;
        
        // Same arguments as the quick save path: no window and the receipt stays open. The
        // returned id is used for the reload below.
        var id = await _itemReceiptSaveManager.Save(null, this, true, false);

        // After saving, lines carry ids. Each log gets the id of the first line with its item, or
        // 0 when none matches.
        foreach (var log in logs)
        {
            var item = Model.Items.FirstOrDefault(x => x.Item.Id == log.ItemId);
            log.EntityId = item?.Id ?? 0;
        }

        // Logs are updated before Init rebuilds the receipt from the saved id, replacing the line
        // view models used above.
        await _scanLogService.Update(logs, false, false);
        await _itemReceiptInitManager.Init(this, id);

        // Items are loaded again because the lines rebuilt by Init need their ImageId restored.
        // The property change refreshes the displayed item.
        items = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel
        {
            Ids = itemIds,
            UomType = UnitOfMeasureBusinessObjectType.ItemReceipt,
            VendorId = SelectedVendor?.Id,
            WarehouseId = Warehouse?.Id
        });
        
        foreach (var itemReceiptItemModel in Items.Where(x => !x.IsEmptyItem))
        {
            var item = items.FirstOrDefault(x => x.Id == itemReceiptItemModel.Model.ItemId);
            if(item is not null)
            {
                itemReceiptItemModel.SelectedItem.ImageId = item.ImageId;
                itemReceiptItemModel.RaisePropertyChanged(() => itemReceiptItemModel.SelectedItem);
            }
        }

        // Ends the wait state, which this method does not start itself.
        Wait(false);
    }

    /// <summary>
    /// Refuses saving when there are no lines, when custom dictionaries or fields report errors, or
    /// when any real line is invalid. This is combined with the base check.
    /// </summary>
    protected override bool CanSave(BaseChildControl window)
    {
        if (Items == null)
        {
            return false;
        }

        if (CustomDictionaries != null && CustomDictionaries.Any(x => x.HasErrors))
        {
            return false;
        }

        if (CustomFields != null && CustomFields.Any(x => x.HasErrors))
        {
            return false;
        }

        // Empty placeholder rows and group header and footer rows are excluded. Because of the &&
        // in the seed fold, IsValid is not called on rows after the first invalid one, and no rows
        // gives true.
        bool isItemsValid = Items.ToList().Where(
            x => !x.IsEmptyItem && !(x is ItemReceiptGroupFooterItemViewModel) && !(x is ItemReceiptGroupItemViewModel)).Aggregate(true,
            (current, orderItem) => current && orderItem.IsValid());

        return base.CanSave(window) && isItemsValid;
    }

    /// <summary>
    /// Returns false when the partial-receiving check stops the save or the checklist is cancelled.
    /// When no checklist applies and none is attached, the receipt is saved straight away with the
    /// window.
    /// </summary>
    protected override async Task<bool> Save(BaseChildControl window)
    {
        var stockCountSkipped = SkipNotSupportPartialReceivingOnSlt();
        if (!stockCountSkipped)
            return false;
        
        if (!await _orderChecklistManager.IsChecklistExist(BusinessObjectType.ItemReceipt, SelectedBrands, SelectedCategories) && Model.OrderChecklist?.Id is null)
        {
            await _itemReceiptSaveManager.Save(window, this, false, true);
            await SaveSerialNumbersAsync();
            
            return true;
        }

        // The wait state covers the checklist lookup and dialog and is cleared before the result
        // is checked.
        Wait(true);

        var result =
            await _orderChecklistManager.OpenForType(
                new NameDto(id: Model.Id, name: Model.Number, businessObjectType: BusinessObjectType.ItemReceipt), SelectedBrands,
                new List<NameDescriptionDto>(), Model.OrderChecklist);

        Wait(false);
        
        // A null or empty checklist result aborts without saving anything.
        if (result is null || result.IsEmpty)
        {
            return false;
        }

        await _itemReceiptSaveManager.Save(window, this, false, true);

        // The checklist log needs the receipt id, so it is written only after the save and runs
        // without being awaited.
        if (Model.Id != null && !result.IsEmpty)
        {
            result.OrderId = Model.Id.Value;
            _orderChecklistManager.SaveLog(result).Forget();
        }

        await SaveSerialNumbersAsync();
        return true;
    }

    /// <summary>
    /// Save without close window and new changes
    /// </summary>
    /// <param name="window"></param>
    /// <returns></returns>
    private async Task<bool> QuickSave(BaseChildControl window)
    {
        // Same flow as Save, but it saves without a window and with the quick-save flags, then
        // reloads the receipt through RefreshInternal so editing can continue.
        var stockCountSkipped = SkipNotSupportPartialReceivingOnSlt();
        if (!stockCountSkipped)
            return false;
        
        if (!await _orderChecklistManager.IsChecklistExist(BusinessObjectType.ItemReceipt, SelectedBrands, SelectedCategories) && Model.OrderChecklist?.Id is null)
        {
            await _itemReceiptSaveManager.Save(null, this, true, false);
            await SaveSerialNumbersAsync();

            await RefreshInternal();

            return true;
        }

        Wait(true);

        var result =
            await _orderChecklistManager.OpenForType(
                new NameDto(id: Model.Id, name: Model.Number, businessObjectType: BusinessObjectType.ItemReceipt), SelectedBrands,
                new List<NameDescriptionDto>(), Model.OrderChecklist);

        Wait(false);

        if (result is null || result.IsEmpty)
        {
            return false;
        }

        await _itemReceiptSaveManager.Save(null, this, true, false);

        if (Model.Id != null && !result.IsEmpty)
        {
            result.OrderId = Model.Id.Value;
            _orderChecklistManager.SaveLog(result).Forget();
        }

        await SaveSerialNumbersAsync();
        await RefreshInternal();

        return true;
    }

    /// <summary>
    /// Save and print with close window and new changes
    /// </summary>
    /// <param name="window"></param>
    /// <returns></returns>
    protected async Task<bool> SaveAndPrint(BaseChildControl window)
    {
        // Same flow as Save, with PrintAfterSave set just before the save manager runs. It is only
        // set once the checklist is accepted, so cancelling leaves it unchanged.
        var stockCountSkipped = SkipNotSupportPartialReceivingOnSlt();
        if (!stockCountSkipped)
            return false;
        
        if (!await _orderChecklistManager.IsChecklistExist(BusinessObjectType.ItemReceipt, SelectedBrands, SelectedCategories) && Model.OrderChecklist?.Id is null)
        {
            PrintAfterSave = true;
            await _itemReceiptSaveManager.Save(window, this, false, true);
            await SaveSerialNumbersAsync();
            
            return true;
        }

        Wait(true);

        var result =
            await _orderChecklistManager.OpenForType(
                new NameDto(id: Model.Id, name: Model.Number, businessObjectType: BusinessObjectType.ItemReceipt), SelectedBrands,
                new List<NameDescriptionDto>(), Model.OrderChecklist);

        Wait(false);

        if (result is null || result.IsEmpty)
        {
            return false;
        }

        PrintAfterSave = true;

        await _itemReceiptSaveManager.Save(window, this, false, true);

        if (Model.Id != null && !result.IsEmpty)
        {
            result.OrderId = Model.Id.Value;
            _orderChecklistManager.SaveLog(result).Forget();
        }
    
        await SaveSerialNumbersAsync();
        return true;
    }

    /// <summary>
    /// The partial-receive panel stored its decisions on the receipt's model; the receipt is
    /// saved with them.
    /// </summary>
    private void PartialReceivePanel_Saved(object sender, EventArgs e)
    {
        // Fire-and-forget: the boolean result of Save is discarded and no window is passed.
        Save(null).Forget();
    }

    /// <summary>
    /// The price details panel hands back the costs set per line (by line id, or by purchase
    /// order line for unsaved lines); each matching line takes its cost and the total follows.
    /// </summary>
    private void PriceDetailsPanelViewModel_Saved(object sender, EventArgs e)
    {
        // The costs arrive through the view parameters under the "OutputParameter" key. A missing
        // or empty list changes nothing.
        var costs = ViewParams.Get<List<OMS.Domain.Models.OrderItemCostModel>>("OutputParameter");
        if (costs == null || costs.Count == 0)
        {
            return;
        }

        foreach (var item in Items.Where(x => !x.IsEmptyItem))
        {
            var cost = costs.FirstOrDefault(x => x.OrderItemId == (item.Model.Id ?? item.Model.PurchaseOrderItemId));
            if (cost != null)
            {
                item.ListCost = cost.ItemCost;
            }
        }

        UpdateTotal();
    }

    /// <summary>
    /// Subscribes the panel handlers above on top of the base events. The archive handler is added
    /// only when an archive manager exists.
    /// </summary>
    protected override void AttachEvents()
    {
        base.AttachEvents();
        PartialReceivePanel.Saved.Add(PartialReceivePanel_Saved);
        PriceDetailsPanelViewModel.Saved.Add(PriceDetailsPanelViewModel_Saved);
        _formBuilderSettingsManager.FormBuilderSettingsViewModel.RaiseDisplayNameEvent.Add(ColumnSelector.RaiseDisplayNameEventHandler);
        _archiveItemManager?.AddSearchResultFromArchive.Add(AddSearchResultFromArchiveEventHandler);
    }
}
