/*
 * Applies scanned item results to receipt lines and rebuilds the pallet and case packing entries
 * derived from those lines. Both paths set IsChanged. A scan updates quantities on every matching
 * line and saves each line. A packing rebuild either regenerates entries for all eligible lines
 * (null argument) or replaces only one line's entries, then renumbers case allocations.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.Packing;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Enums.Item;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    public partial class ItemReceiptViewModel : BaseOrderWithCustomDataViewModel<ItemReceiptModel, ItemReceiptItemModel, ItemReceiptItemViewModel>,
        IOrderViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<ItemReceiptModel>, IContainsMarkerDetailedPanel
    {
        /// <summary>
        /// Only item scans are handled. Each matching line is saved with Model.Id.Value, so the
        /// receipt needs an Id here.
        /// </summary>
        private async Task ProcessScanItemResult(ScanItemModel result)
        {
            if (result.EntityType != BusinessObjectType.Item)
                return;

            IsChanged = true;
            var location = result.Location;
            var items = Items.Where(x => !x.IsEmptyItem && x.Model.ItemId == result.ItemId).ToList();
            foreach (var item in items)
            {
                item.UpdatePackingInfo(result.QtyCasePack, result.CasePack, result.CasePerPallet, result.NumberOfPallets);
                // Nullable decimal addition with null yields null, so a null quantity is first set
                // to zero. For example, null plus a scan of 5 gives 5 rather than staying null.
                if (!item.ScannedQty.HasValue)
                    item.ScannedQty = 0.0m;
                item.ScannedQty += result.ScannedQty;
                // Received follows the running scanned total before CheckScannedQty runs on it.
                item.ReceivedQty = item.ScannedQty;
                item.CheckScannedQty();
                // A scan without a location keeps the line's current location.
                if (location != null)
                    item.SelectedLocation = location;
                item.CalculateCasesByQty();
                await _itemReceiptItemService.Save(item.Model, Model.Id.Value);
            }
        }

        /// <summary>
        /// Returns false when auto-calculation is off or no default freight packings exist, and
        /// true after a rebuild. IsChanged is set before defaults load, so it stays set even on the
        /// false path that follows.
        /// </summary>
        private async Task<bool> RecalculatePackingItems(ItemReceiptItemViewModel itemViewModel)
        {
            if (DontAutoCalculateCases)
                return false;

            IsChanged = true;
            var freightPackings = await _freightPackingService.LoadDefaults();
            if (freightPackings.Count == 0)
                return false;

            // Either packing may be null if no default of that type exists; it is passed on to
            // CreatePackingItems as is.
            var palletPacking = freightPackings.FirstOrDefault(x => x.Type.GetValueOrDefault() == FreightPackingType.Pallet);
            var casePacking = freightPackings.FirstOrDefault(x => x.Type == FreightPackingType.Case);

            if (PackingItems == null)
                PackingItems = new List<ItemReceiptPackingItemDto>();

            // A null line means a full rebuild: the list is cleared and lines that are empty, lack
            // an item, are non-inventory, or are group header or footer rows get no entries.
            if (itemViewModel == null)
            {
                PackingItems.Clear();
                var items = Items.Where(x => !x.IsEmptyItem
                                             && x.SelectedItem != null
                                             && x.SelectedItem.Type != ItemType.NonInventoryItem
                                             && !(x is ItemReceiptGroupItemViewModel)
                                             && !(x is ItemReceiptGroupFooterItemViewModel)).ToList();
                foreach (var item in items)
                    CreatePackingItems(item, palletPacking, casePacking);
            }
            else
            {
                // If any case allocation uses a packing other than pallet or case, this line's
                // entries are removed, matched by Id when saved or by unique identifier otherwise.
                if (PackingItems.Any(x => x.IsCaseAllocation()
                                          && x.FreightPacking.Type.GetValueOrDefault() != FreightPackingType.Pallet
                                          && x.FreightPacking.Type != FreightPackingType.Case))
                {
                    var otherPackingItems = PackingItems.Where(x =>
                            (itemViewModel.Model.Id.HasValue && x.OrderItemId == itemViewModel.Model.Id)
                            || (!itemViewModel.Model.Id.HasValue && x.OrderItemUniqueIdentifier == itemViewModel.Model.UniqueIdentifier))
                        .ToList();
                    foreach (var packingItem in otherPackingItems)
                        PackingItems.Remove(packingItem);
                }

                // This matches on the entry's own OrderItemId rather than the line's, then the
                // line's entries are recreated.
                var itemPackingItems = PackingItems.Where(x =>
                        (x.OrderItemId.HasValue && x.OrderItemId.Value == itemViewModel.Model.Id)
                        || (!x.OrderItemId.HasValue && x.OrderItemUniqueIdentifier == itemViewModel.Model.UniqueIdentifier))
                    .ToList();
                foreach (var packingItem in itemPackingItems)
                    PackingItems.Remove(packingItem);

                CreatePackingItems(itemViewModel, palletPacking, casePacking);
            }

            itemViewModel?.RaisePropertyChanged(() => itemViewModel.LotNumber, false, true);

            // Case allocations across all lines are numbered from 1 in list order, so three such
            // entries get 1, 2 and 3.
            var caseIndex = 1;
            foreach (var packingItem in PackingItems.Where(x => x.IsCaseAllocation() && x.FreightPacking.Type == FreightPackingType.Case))
            {
                packingItem.OrderCaseIndex = caseIndex;
                caseIndex++;
            }

            return true;
        }
    }
}
