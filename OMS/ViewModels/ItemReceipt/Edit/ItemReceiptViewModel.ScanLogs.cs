/*
 * Turns the scan panel's output entries into receipt lines. It loads item, pallet and
 * default-location data in batches, merges each scan entry into a matching line or fills an empty
 * line, then saves the receipt. After the save it writes the saved line ids back onto the scan
 * entries and re-initializes the view model from the saved id. Last, it copies image ids onto the
 * non-empty lines.
 */
using MireDex.Client;
using MireDex.Client.ViewModels;
using OMS.Client.Data;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.ECommerce.Models;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Inventory;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.ScanLogHistory;
using OMS.Remote;
using OMS.Remote.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Extensions;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    public partial class ItemReceiptViewModel : BaseOrderWithCustomDataViewModel<ItemReceiptModel, ItemReceiptItemModel, ItemReceiptItemViewModel>,
        IOrderViewModel,
        IHandleEscOrder,
        IAskAndQuickSaveViewModel<ItemReceiptModel>,
        IContainsMarkerDetailedPanel
    {
        public async Task FillDataFromLogs()
        {
            if (ScanItemsDetailedPanelViewModel.OutputItems.Count > 0)
            {
                IsChanged = true;
                
                var packingItems = ScanItemsDetailedPanelViewModel.OutputItems;
                // Item ids are de-duplicated and entries without an item are skipped, so item and
                // location lookups are each fetched once per distinct item.
                var itemIds = packingItems.Where(x => x.ItemId != null).Select(x => x.ItemId.Value).Distinct().ToList();
                var items = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel
                {
                    Ids = itemIds,
                    UomType = UnitOfMeasureBusinessObjectType.ItemReceipt,
                    WarehouseId = Warehouse?.Id,
                    VendorId = SelectedVendor?.Id
                });

                var palletList =
                    await _palletService.LoadDtoByIdsAsync(packingItems.Where(x => x.PalletId != null)
                        .Select(x => x.PalletId.Value).Distinct().ToList());
                
                // This needs a selected warehouse with an id, because `Id.Value` is read without a
                // null check.
                var defaultLocation = await _inventoryLocationService.LoadDefaultByWarehouse(
                        Warehouse.Id.Value,
                        itemIds, InventoryLocationsUsingType.ItemReceipt);

                // Automatic case calculation stays off while the lines are filled, and is turned
                // back on below, also when an exception is thrown while they are filled.
                DontAutoCalculateCases = true;
                try
                {
                foreach (var log in packingItems)
                {
                    // Lines are matched by item id alone, so several scan entries for the same
                    // item add up on one line.
                    var orderItem = Items.FirstOrDefault(x => x.Model.ItemId == log.ItemId);
                    if (orderItem is null)
                    {
                        // `First` expects the item to have come back from the earlier lookup and
                        // an empty line to exist. Otherwise it throws, and the `finally` below
                        // still re-enables case calculation.
                        var item = items.First(x => x.Id == log.ItemId);
                        orderItem = Items.First(x => x.IsEmptyItem);
                        await orderItem.CreateItem(item, log);

                        if (log.Location != null)
                        {
                            orderItem.SelectedLocation = log.Location.DeepClone();
                        }
                    }
                    else
                    {
                        if (orderItem.ScannedQty > 0)
                        {
                            // For a line that already has scanned quantity, the location becomes
                            // the default location whose id equals the entry's location id. It is
                            // null when none matches.
                            orderItem.SelectedLocation = defaultLocation.FirstOrDefault(x => log.LocationId == x.Id);
                        }   
                        else if (log.Location != null)
                        {
                            orderItem.SelectedLocation = log.Location.DeepClone();
                        }

                        // Quantities add up. For example, a line at 5 with an entry of 3 becomes 8
                        // scanned and 8 received.
                        orderItem.ScannedQty += log.ScannedQty;
                        orderItem.ReceivedQty = orderItem.ScannedQty;
                        
                        orderItem.Model.CasePack = log.CasePack;
                        orderItem.Model.QtyCasePack = log.QtyCasePack;
                        orderItem.Model.CasePerPallet = log.CasePerPallet;
                        orderItem.Model.NumberOfPallets = log.NumberOfPallets;
                        // Cases are recalculated explicitly here, because automatic calculation is
                        // off during this loop.
                        orderItem.CalculateCasesByQty();
                    }

                    if (log.Id != null)
                    {
                        // Entries without an id are not linked to the line.
                        orderItem.Model.LinkedScanLogIds.Add(log.Id.Value);
                    }

                    // `pallet` is null when the entry has no pallet or its pallet was not loaded.
                    var pallet = palletList.FirstOrDefault(x => x.Id == log.PalletId);
                    TryUpdatePackingItems(orderItem, log, pallet);
                }
                
                // Filtering packing items, because case allocation records are added automatically
                PackingItems = PackingItems
                    .Where(packing => !packing.IsCaseAllocation()).ToList();
                }
                finally
                {
                    DontAutoCalculateCases = false;
                }

                // The save must come before linking entries below, because the saved line ids only
                // exist afterward.
                var id = await _itemReceiptSaveManager.Save(afterSaveCallback: this);

                foreach (var log in packingItems)
                {
                    // Each entry gets the id of the saved line with the same item, or the default
                    // value when no saved line matches.
                    log.EntityId = (Model.Items.FirstOrDefault(x => x.Item.Id == log.ItemId)?.Id).GetValueOrDefault();
                }

                await _scanLogService.Update(packingItems);

                // Init reloads from the saved id, so image ids are applied in the loop below,
                // after reloading.
                await _itemReceiptInitManager.Init(this, id);
                
                var images = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel
                {
                    Ids = itemIds,
                    UomType = UnitOfMeasureBusinessObjectType.ItemReceipt,
                    WarehouseId = Warehouse?.Id,
                    VendorId = SelectedVendor?.Id
                });

                // Empty placeholder lines are skipped. Lines whose item is missing from the lookup
                // keep their current image.
                foreach (var orderItem in Items.Where(x => !x.IsEmptyItem))
                {
                    var item = images.FirstOrDefault(x => x.Id == orderItem.Model.ItemId);
                    if (item != null)
                    {
                        orderItem.SelectedItem.ImageId = item.ImageId;
                        // Raising the change on `SelectedItem` lets anything bound to it read the
                        // new image id.
                        orderItem.RaisePropertyChanged(() => orderItem.SelectedItem);
                    }
                }

                Wait(false);
            }
        }
    }
}
