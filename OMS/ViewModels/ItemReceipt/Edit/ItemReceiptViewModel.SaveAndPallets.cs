/*
 * Saves an item receipt, with an order checklist step when one applies, and assigns a scanned
 * pallet and staging location to receipt lines. Each of the three save methods first runs the
 * partial-receiving check, then asks whether a checklist matches the selected brands and
 * categories. If none matches and the receipt has none attached, the receipt is saved at once.
 * Otherwise the checklist is opened, and the receipt is saved only when the user returns a
 * non-empty log, which is written after the save so it can carry the receipt id. SetPalletInternal
 * resolves the Scan text to an item, pallets and locations, lets the user pick among several, and
 * stamps the chosen ids on matching lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core;
using OMS.Core.Base;
using OMS.Core.Helpers;
using OMS.Domain.Models.ItemReceipt;
using OMS.Measurements;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.ScanLogHistory;
using OMS.Reports;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Enums;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.InventoryLocation;
using OMS.Quoting;
using OMS.Quoting.Models;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    public partial class ItemReceiptViewModel: OMS.ViewModels.Core.Base.Order.BaseOrderWithCustomDataViewModel<OMS.Domain.Models.ItemReceipt.ItemReceiptModel, OMS.Domain.Models.ItemReceipt.ItemReceiptItemModel, ItemReceiptItemViewModel>, IOrderViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<OMS.Domain.Models.ItemReceipt.ItemReceiptModel>, IContainsMarkerDetailedPanel
    {
        /// <summary>
        /// Returns false when the partial-receiving check fails or the checklist yields no log, and
        /// true after saving. Unlike the window overloads, it saves with no window and the flags
        /// (true, false), and it ends with RefreshInternal.
        /// </summary>
        private async Task<bool> SaveMainContent()
        {
            // A false result stops the save before any checklist query is made.
            if (!SkipNotSupportPartialReceivingOnSlt())
                return false;
            var exist = await _orderChecklistManager.IsChecklistExist(BusinessObjectType.ItemReceipt, SelectedBrands, SelectedCategories);

            // The dialog is skipped only when no checklist matches and none is attached. A receipt
            // that already carries a checklist always goes through the dialog, even if no
            // checklist matches any more.
            if (!exist && Model.OrderChecklist?.Id == null)
            {
                var itemReceiptSaveResult = await _itemReceiptSaveManager.Save(null, this, true, false);
                await SaveSerialNumbersAsync();

                await RefreshInternal();
                return true;
            }

            Wait(true);
            var saveOrderChecklistLogModel = await _orderChecklistManager
                .OpenForType(new NameDto(Model.Id, Model.Number, BusinessObjectType.ItemReceipt),
                    SelectedBrands, new List<NameDescriptionDto>(), Model.OrderChecklist);
            Wait(false);

            // A null or empty log means the checklist was not completed, so nothing is saved.
            if (saveOrderChecklistLogModel == null || saveOrderChecklistLogModel.IsEmpty)
                return false;

            // Saving comes before the log so that a new receipt has a Model.Id to store in it.
            var id = await _itemReceiptSaveManager.Save(null, this, true, false);

            // If Model.Id is still null after the save, the log is dropped. The log is sent
            // without awaiting, so its outcome does not affect the return value.
            if (Model.Id != null && !saveOrderChecklistLogModel.IsEmpty)
            {
                saveOrderChecklistLogModel.OrderId = Model.Id.Value;
                _orderChecklistManager.SaveLog(saveOrderChecklistLogModel).Forget();
            }
            
            // Serial numbers are saved only after the receipt itself has been saved.
            await SaveSerialNumbersAsync();

            await RefreshInternal();
            return true;
        }
        /// <summary>
        /// Follows the same flow as the parameterless overload, but passes the window and the flags
        /// (false, true), and it does not refresh afterwards.
        /// </summary>
        private async Task<bool> SaveMainContent(OMS.View.Core.UserControls.Base.BaseChildControl window)
        {
            if (!SkipNotSupportPartialReceivingOnSlt())
                return false;
            var exist = await _orderChecklistManager.IsChecklistExist(BusinessObjectType.ItemReceipt, SelectedBrands, SelectedCategories);

            if (!exist && Model.OrderChecklist?.Id == null)
            {
                await _itemReceiptSaveManager.Save(window, this, false, true);
                await SaveSerialNumbersAsync();

                return true;
            }
            
            Wait(true);
            var saveOrderChecklistLogModel = await _orderChecklistManager
                .OpenForType(new NameDto(Model.Id, Model.Number, BusinessObjectType.ItemReceipt),
                    SelectedBrands, new List<NameDescriptionDto>(), Model.OrderChecklist);
            Wait(false);

            if (saveOrderChecklistLogModel == null || saveOrderChecklistLogModel.IsEmpty)
                return false;

            await _itemReceiptSaveManager.Save(window, this, false, true);

            if (Model.Id != null && !saveOrderChecklistLogModel.IsEmpty)
            {
                saveOrderChecklistLogModel.OrderId = Model.Id.Value;
                _orderChecklistManager.SaveLog(saveOrderChecklistLogModel).Forget();
            }
            
            await SaveSerialNumbersAsync();
            
            return true;
        }
        /// <summary>
        /// Same as the window overload, except that PrintAfterSave is set to true before the save
        /// on both paths.
        /// </summary>
        private async Task<bool> SaveAndPrintMainContent(OMS.View.Core.UserControls.Base.BaseChildControl window)
        {
            if (!SkipNotSupportPartialReceivingOnSlt())
                return false;
            var exist = await _orderChecklistManager.IsChecklistExist(BusinessObjectType.ItemReceipt, SelectedBrands, SelectedCategories);

            if (!exist && Model.OrderChecklist?.Id == null)
            {
                // Set just before Save. This method never resets it.
                PrintAfterSave = true;
                await _itemReceiptSaveManager.Save(window, this, false, true);
                await SaveSerialNumbersAsync();

                return true;
            }
            
            Wait(true);
            var saveOrderChecklistLogModel = await _orderChecklistManager
                .OpenForType(new NameDto(Model.Id, Model.Number, BusinessObjectType.ItemReceipt),
                    SelectedBrands, new List<NameDescriptionDto>(), Model.OrderChecklist);
            Wait(false);

            if (saveOrderChecklistLogModel == null || saveOrderChecklistLogModel.IsEmpty)
                return false;

            PrintAfterSave = true;
            await _itemReceiptSaveManager.Save(window, this, false, true);

            if (Model.Id != null && !saveOrderChecklistLogModel.IsEmpty)
            {
                saveOrderChecklistLogModel.OrderId = Model.Id.Value;
                _orderChecklistManager.SaveLog(saveOrderChecklistLogModel).Forget();
            }
            
            await SaveSerialNumbersAsync();
            
            return true;
        }
        /// <summary>
        /// Nothing here touches the database; only the in-memory lines and the scan exception panel
        /// change.
        /// </summary>
        private async Task SetPalletInternal()
        {
            // Read-only receipts, or receipts where modifying received data is blocked, ignore the
            // scan.
            if (ReadOnly || BlockModifyReceived)
                return;

            var exceptions = new List<ScanExceptionDto>();
            var itemIds = new List<long>();

            // The same stripped text is looked up as a UPC, as a pallet number or serial, and as a
            // location name or serial.
            var toScan = ScanHelper.RemoveIdentifiers(Scan);

            var items = await _sellingItemReadManager.GetByUpc(toScan);

            // Only the first selling item returned for the UPC is considered.
            var sellingItemModel = items.FirstOrDefault();

            var pallets = await PalletReadManager.GetPalletsByNumberOrSerialAsync(new List<string>() { toScan });
            var inventoryLocations = await _inventoryLocationReadManager.GetByNameOrSerialAsync(new List<string>() { toScan });

            // Grouping visits each distinct ItemId once. For example, with lines for items 5, 5
            // and 8 and a scan matching item 8, group 5 is skipped and item 8 is collected,
            // provided a pallet or location was also found.
            foreach (var item in Model.Items.GroupBy(x => x.ItemId))
            {
                long? itemId = null;

                if (sellingItemModel != null && item.Key == sellingItemModel.Id)
                    itemId = sellingItemModel.Id;

                // When the code matches an item that is on no line of the receipt, one exception
                // is added.
                if (!itemId.HasValue && sellingItemModel != null)
                {
                    // The "not on the page" exception is added at most once, and only when no line
                    // at all holds the scanned item.
                    if (exceptions.Count == 0 && !Model.Items.Any(x => x.ItemId == sellingItemModel.Id))
                        exceptions.Add(new ScanExceptionDto(Translate.Item_does_not_exist_on_the_page + ". " + sellingItemModel.Number));
                    continue;
                }

                if (!itemId.HasValue)
                    continue;

                // With neither a pallet nor a location found, no item is collected, so no line
                // changes.
                if (!pallets.Any() && !inventoryLocations.Any())
                    continue;

                if (!itemIds.Contains(itemId.Value))
                    itemIds.Add(itemId.Value);
            }

            if (pallets.Any())
            {
                // With several pallets, the user chooses one. Custom2 or any result other than
                // Update empties the list. Update replaces it with the selection.
                if (pallets.Count > 1)
                {
                    var options = pallets.Select(x => new OMS.Models.Shared.Dictionaries.CheckBoxList.CheckListItem()
                    {
                        Name = x.Number + (!x.Name.IsNullOrEmpty() ? " - " + x.Name : ""),
                        Value = x,
                        Checked = false
                    }).ToList();
                    var listSelector = await OMS.XamlControls.Messages.MessageBoxHelper.ShowComboListAsync(Loc.Translate.Search_for_existing_pallets, Loc.Translate.Multiple_pallets_have_been_found___Please_chose_one_please, options, SingleMultipleItems.Single);
                    if (listSelector.Result == Core.Base.EntityAction.Custom2)
                        pallets.Clear();
                    else
                    {
                        if (listSelector.Result == Core.Base.EntityAction.Update)
                            pallets = listSelector.SelectedOptions.Select(x => (PalletListDto)x).ToList();
                        else
                            pallets.Clear();
                    }
                }
            }

            // More than one pallet remains only if the selection returned several. The exception
            // is recorded, and the first pallet is still used.
            if (pallets.Count > 1)
                exceptions.Add(new ScanExceptionDto(pallets.Count + " " + Translate.pallet_numbers_find_by_the_entered_number));

            // Several locations are resolved the same way as pallets. A single location is taken
            // without asking.
            if (inventoryLocations.Count > 1)
            {
                var options = inventoryLocations.Select(x => new OMS.Models.Shared.Dictionaries.CheckBoxList.CheckListItem()
                {
                    Name = x.Name,
                    Value = x,
                    Checked = false
                }).ToList();
                var listSelector = await OMS.XamlControls.Messages.MessageBoxHelper.ShowComboListAsync(Loc.Translate.Search_for_existing_staging_locations, Loc.Translate.Multiple_staging_locations_have_been_found___Please_chose_one_please, options, SingleMultipleItems.Single);
                if (listSelector.Result == Core.Base.EntityAction.Custom2)
                    inventoryLocations.Clear();
                else
                {
                    if (listSelector.Result == Core.Base.EntityAction.Update)
                        inventoryLocations = listSelector.SelectedOptions.Select(x => (InventoryLocationDto)x).ToList();
                    else
                        inventoryLocations.Clear();
                }
            }

            // If only a location was found, palletId stays null, so matched lines get their
            // PalletId cleared while the location is set.
            long? palletId = null;

            if (pallets.Any())
                palletId = pallets.First().Id;

            long? locationId = null;

            if (inventoryLocations.Any())
                locationId = inventoryLocations.First().Id;

            // Every line of a collected item is updated, not just one line.
            foreach (var item in Model.Items)
            {
                if (itemIds.Any(x => x == item.ItemId))
                {
                    item.PalletId = palletId;
                    item.InventoryLocationId = locationId;
                }
            }

            // The exception list replaces the one on the history panel only when this scan
            // produced exceptions. Otherwise the earlier list stays.
            if (exceptions.Count > 0)
            {
                ScanLogHistoryViewModel.ScanLogHistoryWithExceptions.ScanExceptionHa = exceptions;
                ScanLogHistoryViewModel.ScanLogHistoryWithExceptions.ExceptionSubject = Translate.Pallet_Exceptions;
            }
        }
    }
}
