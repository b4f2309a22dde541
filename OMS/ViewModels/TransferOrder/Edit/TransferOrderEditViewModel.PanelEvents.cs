/*
 * Supports the transfer order edit screen: which optional columns appear, how transfer requests
 * merge into an existing line, and when the requests panel opens. It also validates the warehouse
 * pair and dates, and pages warehouse search results into the From/To lists. It adds empty
 * placeholder rows and inserts the items chosen in the item list panel. It reloads the order when
 * a shipped or received notification carries this order's Id, and closes one side panel per Escape
 * press.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using Flurl.Http;
using OMS.Core;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.TransferOrder;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Shared.Common.Enums.Reports;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Quoting;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.TransferOrder.Edit.ActionsManager;
using OMS.ViewModels.TransferOrder.Edit.DetailedPanels;
using OMS.ViewModels.TransferOrder.Edit.DetailedPanels.Model;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared;
using OMS.View.Core.UserControls.Base;
using OMS.Models.Shared.TransferOrder.List;
using OMS.Models.Shared.TransferOrder;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.ViewModels.Core.AttachFiles;
using OMS.Models.Shared.SaleOrder;
using OMS.UnitOfMeasure.Models.Enums;
using NLog;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.User;
using OMS.Utils.Extensions;
using MireDex.Client.Extensions;
using OMS.Models.Shared.Base.Filter;
using OMS.Quoting.Models;
using OMS.View.Core.UserControls;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.SaleOrder.Edit;
using ZXing.Aztec.Internal;
using ZXing.Common.ReedSolomon;
using ZXing.Datamatrix;
using ZXing.PDF417.Internal;
using ZXing.QrCode.Internal;
using ZXing;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.TransferOrder.Edit
{
    public partial class TransferOrderEditViewModel : BaseOrderViewModel<TransferOrderModel, TransferOrderItemModel, TransferOrderItemViewModel>, IContainsMarkerDetailedPanel, IHandleEscOrder, IAskAndQuickSaveViewModel<TransferOrderModel>, IQuickSaveOrderViewModel
    {
        /// <summary>
        /// True only when UseCartons is on and the form builder's case-per-pallet setting lists the
        /// Transfer display option; a null anywhere in the chain gives null, and "== true" turns
        /// that into false.
        /// </summary>
        private bool ShowCasePerPalletColumn() => UseCartons && _formBuilderSettingsManager.FormBuilderSettingsViewModel
                                                      .Item?.CasePerPallet?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.Transfer) == true;

        /// <summary>
        /// Same rule as the case-per-pallet column, applied to the NumOfPallets setting.
        /// </summary>
        private bool ShowNumOfPalletsColumn() => UseCartons && _formBuilderSettingsManager.FormBuilderSettingsViewModel
                                                                   .Item?.NumOfPallets?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.Transfer) == true;

        /// <summary>
        /// Folds more requests into a line that already exists: each request Id is appended, the
        /// summed Total is added to both Qty and RequestsQty, and unseen pallets are added.
        /// Example: Qty 5 with requests of Total 3 and 2 ends at Qty 10.
        /// </summary>
        private void UpdateExistingItemByNewRequests(TransferOrderItemViewModel existingItem, IList<TransferOrderListDto> newRequests)
        {
            // The list is created on first use so the Add calls below have a target.
            if (existingItem.Model.RequestIds == null)
            {
                existingItem.Model.RequestIds = new List<long>();
            }
            
            foreach (var request in newRequests)
            {
                // Each request must carry an Id; a null Id makes .Value throw.
                existingItem.Model.RequestIds.Add(request.Id!.Value);
            }
            
            // Nullable addition with null gives null, so a missing quantity is set to zero before
            // the sum is added.
            existingItem.Qty ??= 0;
            existingItem.Qty += newRequests.Sum(x => x.Total);
            existingItem.Model.RequestsQty ??= 0;
            existingItem.Model.RequestsQty += newRequests.Sum(x => x.Total);
            
            // Only requests with both a pallet id and a non-empty pallet number can add a pallet.
            foreach (var request in newRequests.Where(x => x.PalletId != null && !string.IsNullOrEmpty(x.PalletNumber)))
            {
                // "!= false" holds when Pallets is null or no pallet on the line has this Id, so a
                // pallet already listed by Id is not added twice.
                if (existingItem.Model.Pallets?.All(x => x.Id != request.PalletId) != false)
                {
                    // A copy is built and reassigned rather than edited in place; PropertyChanged
                    // is then raised on the line's Pallets so the binding refreshes.
                    var pallets = existingItem.Model.Pallets?.ToList() ?? new List<OMS.Models.Shared.Base.NameDto>();
                    pallets.Add(new OMS.Models.Shared.Base.NameDto
                    {
                        Id = request.PalletId,
                        Name = request.PalletNumber
                    });
                
                    existingItem.Model.Pallets = pallets;
                    existingItem.RaisePropertyChanged(() => existingItem.Pallets);
                }
            }
        }

        /// <summary>
        /// A receipt needs the save check to pass and at least one line with a shipped quantity
        /// above zero.
        /// </summary>
        private bool CanCreateReceipt(BaseChildControl window)
        {
            if (CanSave(window))
            {
                return OrderItems.Any(x => x.ShippedQty > decimal.Zero);
            }

            return false;
        }

        private void TryShowRequestPanel()
        {
            // Nothing opens unless LinkOrderItemIds has entries.
            if (LinkOrderItemIds is { Count: > 0 })
            {
                // Request ids already attached to any line are passed as exclusions so the panel
                // does not offer them again.
                var draftedRequestIds = OrderItems.Where(x => x.Model.RequestIds != null).SelectMany(x => x.Model.RequestIds).Distinct().ToList();
                // Keeps non-empty saved lines whose Id is in LinkOrderItemIds and that have a
                // chosen item; Distinct makes two lines with the same item count once.
                var itemIds = OrderItems.Where(x => !x.IsEmptyItem && x.Model.Id.HasValue && LinkOrderItemIds.Contains(x.Model.Id!.Value)).ToList().Where(x => x.SelectedItem?.Id != null)
                    .Select(x=> x.SelectedItem.Id.Value).Distinct().ToList();

                if (itemIds.Any())
                {
                    // One item is sent as ItemId, several as ItemIds.
                    if (itemIds.Count == 1)
                    {
                        var itemId = itemIds.First();
                        TransferRequestsListDetailedPanelViewModel.Show(new TransferRequestsListDetailedPanelModel
                        {
                            ItemId = itemId,
                            ExcludeRequestIds = draftedRequestIds,
                            WarehouseFromId = WarehouseFrom?.Id,
                            WarehouseToId = WarehouseTo?.Id
                        });
                    }
                    else
                    {
                        TransferRequestsListDetailedPanelViewModel.Show(new TransferRequestsListDetailedPanelModel
                        {
                            ItemIds = itemIds,
                            ExcludeRequestIds = draftedRequestIds,
                            WarehouseFromId = WarehouseFrom?.Id,
                            WarehouseToId = WarehouseTo?.Id
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Ticked non-empty lines win; the current SelectedItem is used only when nothing is ticked
        /// and it is not the placeholder row.
        /// </summary>
        private IList<TransferOrderItemViewModel> GetSelectedItems()
        {
            var selecteditems = new List<TransferOrderItemViewModel>();
            foreach (var itemViewmodel in OrderItems.Where(x => x.Selected && !x.IsEmptyItem))
            {
                selecteditems.Add(itemViewmodel);
            }

            if (selecteditems.Count == 0 && SelectedItem != null && !SelectedItem.IsEmptyItem)
            {
                selecteditems.Add(SelectedItem);
            }

            return selecteditems;
        }

        private bool ValidateWarehouseTo()
        {
            // Only the same warehouse on both sides fails; if either side is unset the check
            // passes.
            if (WarehouseFrom != null && WarehouseTo != null)
            {
                return WarehouseFrom.Id != WarehouseTo.Id;
            }

            return true;
        }

        private bool ValidateReceiveDate()
        {
            // ShippedPartially and Completed orders skip the date check.
            if (Status == TransferOrderStatus.ShippedPartially || Status == TransferOrderStatus.Completed)
            {
                return true;
            }

            // Only the date parts are compared, so a receive time earlier on the same day as the
            // request still passes; a missing date fails.
            var receiveDate = ReceiveDate?.Date;
            var requestDate = RequestDate?.Date;

            if (!receiveDate.HasValue || !requestDate.HasValue)
            {
                return false;
            }

            return receiveDate >= requestDate;
        }

        private void ClearFilter()
        {
            ItemSearch = null;
            // The status choice has no "All": clearing it shows the lines of every status again.
            SelectedItemStatus = null;
        }

        /// <summary>
        /// Builds a placeholder row without adding it to OrderItems; Initialize runs without being
        /// awaited.
        /// </summary>
        TransferOrderItemViewModel CreateEmptyItem(){
            var vm = DependencyLocatorBase.Resolve<TransferOrderItemViewModel>();
            
            vm.IsEmptyItem = true;
            vm.ParentViewModel = this;
            vm.Initialize().Forget();
            return vm;
        }

        private async Task<bool> SearchFromWarehouses(SearchFilterModel filter)
        {
            // The From and To searches pass the same arguments and differ only in the collection
            // they fill.
            var warehouses = (await _warehouseService.Search(filter.GetNameFilter(), false, ExcludeSalesTypeInAllocationStores, false)).ToArray();
            // Skip of zero means a first page, which replaces the list; later pages append. The
            // result is false when a page comes back empty.
            if (filter.Skip == 0)
            {
                FromWarehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
            }
            else
            {
                FromWarehouses.AddRange(warehouses);
            }

            return warehouses.Any();
        }
        
        private async Task<bool> SearchToWarehouses(SearchFilterModel filter)
        {
            // Same paging rule as the From search, filling ToWarehouses.
            var warehouses = (await _warehouseService.Search(filter.GetNameFilter(), false, ExcludeSalesTypeInAllocationStores, false)).ToArray();
            if (filter.Skip == 0)
            {
                ToWarehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
            }
            else
            {
                ToWarehouses.AddRange(warehouses);
            }

            return warehouses.Any();
        }

        /// <summary>
        /// With needAdd false the placeholder is returned but not inserted; row numbers are
        /// refreshed in both cases.
        /// </summary>
        protected override TransferOrderItemViewModel AddNewEmptyOrderItemInternal(bool needAdd)
        {
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<TransferOrderItemViewModel>();
            vm.ParentViewModel = this;
            vm.IsEmptyItem = true;
            vm.Initialize().Forget();
            if (needAdd)
            {
                OrderItems.Add(vm);
            }

            UpdateRowNumbers();

            return vm;
        }

        /// <summary>
        /// Appends the given lines as they are, without setting flags or renumbering rows.
        /// </summary>
        protected override void AddNewEmptyOrderItemInternal(IList<TransferOrderItemViewModel> list)
        {
            OrderItems.AddRange(list);
        }

        /// <summary>
        /// Reloads the order through the init manager that loads it on open.
        /// </summary>
        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            await _transferOrderInitManager.Init(this);
        }

        private void ShippedTransferOrder(long id)
        {
            // Notifications for other orders are ignored; a match reloads the whole order without
            // waiting.
            if (Id != id)
            {
                return;
            }

            RefreshDataInternal().Forget();
        }

        private void ReceivedTransferOrder(long id)
        {
            // Same id check and reload as for shipped orders.
            if (Id != id)
            {
                return;
            }

            RefreshDataInternal().Forget();
        }
        
        private void ItemListDetailedPanelViewModel_Saved(object sender, EventArgs e)
        {
            ItemListDetailedPanelSaved().Forget();
        }

        private async Task ItemListDetailedPanelSaved()
        {
            // The panel returns the chosen item ids under "OutputParameter"; duplicates are
            // dropped and an empty choice does nothing.
            if (ViewParams.HasValue<IList<long>>("OutputParameter"))
            {
                var ids = ViewParams.Get<IList<long>>("OutputParameter");
                ids = ids.Distinct().ToList();
                
                if (ids.Count == 0) return;
                
                // The busy indicator is cleared in finally, so a failed load does not leave the
                // screen waiting.
                this.Wait(true);
                try
                {
                    // WarehouseFrom must be set here, as its Id is read without a null check.
                    var items = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel { Ids = ids, UomType = UnitOfMeasureBusinessObjectType.TransferOrder, WarehouseId = WarehouseFrom.Id});
                    var newItems = new List<TransferOrderItemViewModel>();

                    // Lines are created one at a time, each initialized before its item is
                    // applied.
                    foreach (var item in items)
                    {
                        var vm = DependencyLocatorBase.Resolve<TransferOrderItemViewModel>();
                    
                        vm.ParentViewModel = this;
                        await vm.Initialize();
                        await vm.SetItemInternal(item, false, true);
                    
                        newItems.Add(vm);
                    }

                    // New lines go in just above the first placeholder row; with no placeholder
                    // they are appended at the end.
                    var emptyItem = OrderItems.FirstOrDefault(x => x.IsEmptyItem);
                
                    if (emptyItem != null)
                    {
                        var insertIndex = OrderItems.IndexOf(emptyItem);
                    
                        OrderItems.InsertRange(newItems, insertIndex);
                    }
                    else
                    {
                        OrderItems.AddRange(newItems);
                    }
                
                }
                finally
                {
                    this.Wait(false);
                }
            }
            
        }

        private async Task WarehouseToChanged()
        {
            // The source becomes the destination's default transfer-from warehouse, else the
            // global transfer default; if neither exists WarehouseFrom stays as it was.
            if (WarehouseTo?.DefaultWarehouseTransferFrom != null)
            {
                WarehouseFrom = WarehouseTo.DefaultWarehouseTransferFrom;
            }
            else if (await _warehouseService.GetDefaultForTransfers() != null)
            {
                WarehouseFrom = await _warehouseService.GetDefaultForTransfers();
            }

            // ShippingZone always follows the destination and becomes null when it is cleared.
            ShippingZone = WarehouseTo?.ShippingZone; 
        }
        
        private void SelectAll()
        {
            var selectedItems = OrderItems.Where(x => !x.IsEmptyItem).ToList();
            // Acts as a toggle: every real line takes the opposite of the current SelectedAll.
            var nextState = !SelectedAll;

            selectedItems.ForEach(x => x.Selected = nextState);

            // Recomputed from the lines, so with no real lines SelectedAll stays false.
            SelectedAll = selectedItems.Count > 0  && selectedItems.All(x => x.Selected);
            RaisePropertyChanged(() => SelectedAll);
        }
        
        private bool EscapeHandle()
        {
            // Panels are checked in a fixed order and only the first visible one closes per call;
            // false means none was open, leaving Escape to other handling.
            if (ItemListDetailedPanelViewModel.IsVisiblePanel)
            {
                ItemListDetailedPanelViewModel.IsVisiblePanel = false;
                return true;
            }
            else if (TransferOrderActionsManagerPanelViewModel.IsVisiblePanel)
            {
                TransferOrderActionsManagerPanelViewModel.IsVisiblePanel = false;
                return true;
            }
            else if (TransferRequestsListDetailedPanelViewModel.IsVisiblePanel)
            {
                TransferRequestsListDetailedPanelViewModel.IsVisiblePanel = false;
                return true;
            }
            else if (SaleOrderMarkerWizardPanelViewModel.IsVisiblePanel)
            {
                SaleOrderMarkerWizardPanelViewModel.IsVisiblePanel = false;
                return true;
            }
            else if (AttachFilesList.IsVisiblePanel)
            {
                AttachFilesList.IsVisiblePanel = false;
                return true;
            }

            return false;
        }
    }
}
