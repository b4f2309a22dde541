/*
 * Turns text typed or scanned into the point-of-sale search box into order actions on the view
 * model stored by Initialize. SearchItem handles the "+" and "-" shortcuts and opens payment for a
 * scan with no item code. Any other scan goes as a PosItemScanModel to SearchItemInternal, which
 * adds the item only on a single barcode match. SearchItemByName pages the name search list. Both
 * searches stop once the token source is cancelled.
 */
using OMS.Managers.Sound;
using OMS.Remote.Services.Item;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.SaleOrder.Managers.Models;
using OMS.ViewModels.SaleOrder.PointOfSale;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Helpers;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using System.Collections.Concurrent;
using NLog;
using OMS.Shared.Common.Extensions;
using OMS.Models.Shared.Enums;
using OMS.Domain.Models.Filter;


namespace OMS.ViewModels.SaleOrder.Managers.PointOfSale
{
    public class PointOfSaleSearchItemManager : BaseViewModelManager<PointOfSaleViewModel>
    {
        private readonly ItemService _itemService;
        private readonly SoundManager _soundManager;
        private readonly ConcurrentDictionary<int, PosItemScanModel> _itemScanQueue;

        public PointOfSaleSearchItemManager(
            ItemService itemService,
            SoundManager soundManager)
        {
            _itemService = itemService;
            _soundManager = soundManager;
            _itemScanQueue = new ConcurrentDictionary<int, PosItemScanModel>();
        }

        /// <summary>
        /// Must run before any search, since every method reads the view model stored here.
        /// </summary>
        public bool Initialize(PointOfSaleViewModel viewModel)
        {
            SetViewModel(viewModel);
            return true;
        }

        public async Task SearchItem(string value, CancellationTokenSource cts = null)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            // Embedded line breaks are removed and one is put back at the end, so "12", newline,
            // "34" becomes "1234" followed by a single newline.
            if (value.Contains(Environment.NewLine))
            {
                value = value.Replace(Environment.NewLine, "") + Environment.NewLine;
            }

            var vm = GetViewModel();

            // Input that fails the scan check is only a shortcut. It is dropped while a lock
            // command runs; otherwise "+" or "-" alone changes the selected line's ordered
            // quantity by one, and other text stays in the box.
            if (!ItemSearchHelper.CheckScanValue(value, out string scanValue))
            {
                if (vm.AnyLockCommandRunning())
                {
                    vm.ClearItemSearchQuery();
                    return;
                }

                if (vm.SelectedOrderItem != null)
                {
                    if (value == "+")
                    {
                        vm.SelectedOrderItem.Ordered = vm.SelectedOrderItem.Ordered + 1;
                        vm.ClearItemSearchQuery();
                    }
                    else if (value == "-")
                    {
                        vm.SelectedOrderItem.Ordered = vm.SelectedOrderItem.Ordered - 1;
                        vm.ClearItemSearchQuery();
                    }
                }

                return;
            }

            // Splits the scan into the item code and a multiplier part, whose Multiplicator and
            // Rate travel with the code into the lookup.
            var val = ItemSearchHelper.CutMultiplicator(scanValue);
            var multiplicator = ItemSearchHelper.GetMultiplicator(scanValue);
            // No item code left means a request to take payment: the box is cleared, and the
            // payment dialog opens only if its command can execute.
            if (string.IsNullOrEmpty(val))
            {
                vm.ClearItemSearchQuery();
                if (vm.OpenAcceptPaymentDialogCommand.CanExecute())
                {
                    vm.OpenAcceptPaymentDialogCommand.Execute();
                }
                return;
            }

            // This check comes after the payment branch, which relies on the command's CanExecute
            // instead.
            if (vm.AnyLockCommandRunning())
            {
                vm.ClearItemSearchQuery();
                return;
            }

            // Delivery orders look in the store's default delivery warehouse; with none set, the
            // warehouse id is null rather than the store's own.
            long? warehouseId = vm.Warehouse?.Id;
            if (vm.IsDelivery)
            {
                warehouseId = vm.Warehouse?.DefaultDeliveryWarehouse?.Id;
            }

            PosItemScanModel scanModel = new PosItemScanModel
            {
                ScanValue = val,
                Multiplicator = multiplicator.Multiplicator,
                Rate = multiplicator.Rate,
                WarehouseId = warehouseId,
                CustomerId = vm.CurrentCustomer?.Id
            };

            // Warehouse and customer are captured here, at scan time.
            await SearchItemInternal(scanModel, cts);
        }

        /// <summary>
        /// Fills the item list of the search box with the items whose name matches the typed text:
        /// a first page replaces the list, a later page is appended. A cancelled search leaves the
        /// list as it is.
        /// </summary>
        public async Task<bool> SearchItemByName(SearchFilterModel filter, CancellationTokenSource cts = null)
        {
            var vm = GetViewModel();

            // An already cancelled search returns false before the service is called.
            if (cts?.IsCancellationRequested ?? false)
            {
                return false;
            }

            var nameFilter = new SellingItemFilter
            {
                Name = filter.Search,
                IncludeGroups = true,
                IncludeAssemblyItems = true,
                LoadAdditionalInfo = true,
                NotLoadDefaultLocations = true,
                WarehouseId = vm.Warehouse?.Id,
                CustomerId = vm.CurrentCustomer?.Id,
                UomType = UnitOfMeasureBusinessObjectType.Selling,
                ExcludeItemForCurrentStoreOnPOSnMobile = true,
                ExcludeStorageLocations = vm.DontAutomaticallyAllocateFromStorageLocation,
                Skip = filter.Skip,
                Take = filter.Take
            };
            nameFilter.SetSearchCancellationToken(cts);

            var sellingItems = await _itemService.Search(nameFilter);
            if (sellingItems == null || (cts?.IsCancellationRequested ?? false))
            {
                return false;
            }

            var itemList = sellingItems.ToList();
            if (filter.Skip == 0)
            {
                vm.Items.ReplaceRange(itemList);
            }
            else
            {
                vm.Items.AddRange(itemList);
            }

            // An empty later page appends nothing and returns false.
            return itemList.Any();
        }

        /// <summary>
        /// Returns true only when the barcode matched exactly one item and that item was selected.
        /// </summary>
        private async Task<bool> SearchItemInternal(
            PosItemScanModel? searchModel = null,
            CancellationTokenSource? cts = null)
        {
            var vm = GetViewModel();
            var search = searchModel;
            if (search == null)
            {
                return false;
            }

            if (cts?.IsCancellationRequested ?? false)
            {
                return false;
            }

            // The box is cleared and focus reset before the lookup is awaited, not after it.
            vm.ClearItemSearchQuery();
            vm.ResetFocus(true);

            // Matches barcodes only and asks for the first ten results, which is enough to tell
            // one match from several.
            var nameFilter = new SellingItemFilter
            {
                Name = search.ScanValue,
                SearchOnlyByBarcode = true,
                IncludeGroups = true,
                IncludeAssemblyItems = true,
                LoadAdditionalInfo = true,
                NotLoadDefaultLocations = true,
                WarehouseId = search.WarehouseId,
                CustomerId = search.CustomerId,
                UomType = UnitOfMeasureBusinessObjectType.Selling,
                ExcludeItemForCurrentStoreOnPOSnMobile = true,
                ExcludeStorageLocations = vm.DontAutomaticallyAllocateFromStorageLocation,
                Skip = 0,
                Take = 10
            };
            nameFilter.SetSearchCancellationToken(cts);
            
            var sellingItems = await _itemService.Search(nameFilter);
            if (sellingItems == null || (cts?.IsCancellationRequested ?? false))
            {
                return false;
            }
            
            var itemList = sellingItems.ToList();
            // A barcode matching two items is handled like one matching none: an error beep, then
            // ItemNotFound with the scanned code.
            if (itemList.Count == 1)
            {
                // Multiplier and rate are set only around SelectItem and then cleared, so they do
                // not carry over to the next scan.
                vm.ItemMultiplicatorRate = search.Rate;
                vm.ItemQtyMultiplicator = search.Multiplicator;
                await vm.SelectItem(itemList.First());
                vm.ItemQtyMultiplicator = null;
                vm.ItemMultiplicatorRate = null;
                _soundManager.PlayPosBeepSound();
                return true;
            }
            _soundManager.PlayPosErrorBeepSound();
            vm.ResetFocus(true);
            await vm.ItemNotFound(nameFilter.Name);
            return false;
        }
    }
}
