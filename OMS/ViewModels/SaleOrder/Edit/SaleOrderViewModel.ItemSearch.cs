/*
 * Covers the search and line-editing part of the sale order editor. The warehouse,
 * allocation-warehouse and item searches are paged: the first page (Skip 0) replaces the bound
 * collection, and later pages append to it. Picking an item from the search runs SetSelectedItem.
 * It loads any missing item details, places the item on an order line, may show a rate and
 * quantity popup, and then clears the search selection. SetSelectedItem brackets this work with
 * running and finished marks on the command execution manager under the SelectedSearchItem name.
 * Other helpers add or delete tags on selected lines through dialogs, choose the tax item, clamp
 * quantities to warehouse stock and copy linked actual costs into expenses.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking.Base;
using MireDex.Client.Extensions;
using MireDex.Client.Utils;
using OMS.Core.Base;
using OMS.Core.Providers;
using OMS.Domain.Enums;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.PointOfSale;
using OMS.Domain.Models.SaleOrders;
using OMS.Models;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Item.Warehouses;
using OMS.ViewModels.SaleOrder.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.SaleOrder.Dialogs;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Extensions;
using OMS.View.Core.Helpers;
using OMS.Navigation;
using OMS.Quoting.Models;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.PointOfSale;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Warehouse;
using OMS.Resources;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.View.Core.Models;
using OMS.ViewModels.Item.Warehouses.DetailedPanel;
using OMS.ViewModels.Item.Warehouses.DetailedPanel.Models;
// ReSharper disable UnusedMember.Local

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel,
        SaleOrderItemViewModel>, ICustomerPaymentBasedViewModel, IDiscountableOrderModel, ICanAttachFileViewModel, ISaleOrderViewModel,
        ICustomerHoldOrder, IContainsMarkerDetailedPanel, ICalculateOrderTotal, IInvoiceDetailedPanelParent,
        IAddFreightParentViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<SaleOrderModel>
    {
        /// <summary>
        /// Returns null when no line is selected or the selected line has no short item model.
        /// </summary>
        protected override long? GetSelectedItemId()
        {
            return SelectedOrderItem?.SelectedItemShortModel?.Id;
        }

        #region Methods



        private void AttachFiles()
        {
            AttachFilesList.Show();
        }

        /// <summary>
        /// The header warehouse search passes ExcludeWarehouseTypeStores as the second flag and
        /// false for the others. It returns true only when this page held at least one warehouse.
        /// </summary>
        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            var warehouses =
                await _warehouseService.Search(filter.GetNameFilter(), ExcludeWarehouseTypeStores, false, false);

            // A first-page request starts a new result list, so results of an earlier search term
            // are dropped. Later pages are appended to what is already shown.
            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
            }
            else
            {
                Warehouses.AddRange(warehouses);
            }

            return warehouses.Any();
        }

        /// <summary>
        /// Same paging as SearchWarehouses, but this search fills AllocationWarehouses and passes
        /// ExcludeSalesTypeInAllocationStores as the third flag instead of the second.
        /// </summary>
        private async Task<bool> SearchAllocationWarehouses(SearchFilterModel filter)
        {
            var warehouses =
                await _warehouseService.Search(filter.GetNameFilter(), false, ExcludeSalesTypeInAllocationStores, false);

            if (filter.Skip == 0)
            {
                AllocationWarehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
            }
            else
            {
                AllocationWarehouses.AddRange(warehouses);
            }

            return warehouses.Any();
        }

        /// <summary>
        /// Relies on CanOpenItemWarehouseStockInfo having confirmed that the selected line has an
        /// item, because the item id is dereferenced with the null-forgiving operator. WarehouseId
        /// stays null when the order has no header warehouse.
        /// </summary>
        private void ItemWarehouseStockInfo()
        {
            var itemWarehouseInfo = new ItemWarehouseInfoInputModel
            {
                ItemId = SelectedOrderItem.Model.Item.Id!.Value,
                WarehouseId = Warehouse?.Id
            };
            ItemWarehouseInfoDetailedViewModel.Show(itemWarehouseInfo);
        }

        /// <summary>
        /// Returns false for no selection, for the empty placeholder line, and for a line without
        /// an item. Otherwise it allows only item types that IsInventoryOrAssembly accepts.
        /// </summary>
        private bool CanOpenItemWarehouseStockInfo()
        {
            var viewModel = SelectedOrderItem;

            if (viewModel == null || viewModel.IsEmptyItem)
            {
                return false;
            }

            return viewModel.Model.Item != null &&
                   viewModel.Model.Item.Type.IsInventoryOrAssembly();
        }

        #region Tags

        /// <summary>
        /// Needs at least one selected, non-empty line and an order status outside the six listed
        /// below. For example, selected lines on an order that is Open return false, whatever else
        /// is selected.
        /// </summary>
        private bool CanBulkApplyTags()
        {
            if (OrderItems.Where(x => x.Selected && !x.IsEmptyItem).ToList().Count > 0)
            {
                if (SalesOrderStatus == SaleOrderStatus.AddedToPOS ||
                    SalesOrderStatus == SaleOrderStatus.InProgress ||
                    SalesOrderStatus == SaleOrderStatus.OnHold ||
                    SalesOrderStatus == SaleOrderStatus.Open ||
                    SalesOrderStatus == SaleOrderStatus.Closed ||
                    SalesOrderStatus == SaleOrderStatus.Canceled
)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        private void BulkApplyTags()
        {
            // The selected lines are captured before the dialog opens, so the tags go to the lines
            // that were selected when the command started.
            var selectedOrderItems = OrderItems.Where(x => x.Selected && !x.IsEmptyItem).ToList();
            // The dialog reads its input from ViewParams under "InputParameter", so this must be
            // set before ShowOrderTagsDialog is called. It starts with no notes or tags and only
            // the tag section shown.
            ViewParams["InputParameter"] = new NoteOrderEditNavigationModel
            {
                NoteModel = new OrderNoteModel[] { },
                BusinessObjectType = BusinessObjectType.SaleOrder,
                TagModel = new List<TagModel>().ToArray(),
                ShowTags = true
            };
            var result = _navigationExplorer.ShowOrderTagsDialog();
            // A null result or a false result leaves every line unchanged. Tags are applied only
            // when the dialog confirmed and returned an EditNoteModel.
            if (result.Result != null)
            {
                if (result.Result.Value && result.HasOutputResult<EditNoteModel>())
                {
                    var noteModels = result.GetOutputResult<EditNoteModel>();
                    foreach (var orderItem in selectedOrderItems)
                    {
                        if (orderItem.Tags == null)
                        {
                            // A line whose Tags is null gets a new collection seeded with the
                            // returned tags. Other lines have the returned tags appended to their
                            // existing collection.
                            orderItem.Tags = new ObservableCollection<TagModel>(noteModels.Tags.ToList());
                        }
                        else
                        {
                            orderItem.Tags.AddRange(noteModels.Tags);
                        }
                    }
                }
            }
        }

        private void BulkDeleteTags()
        {
            var selectedOrderItems = OrderItems.Where(x => x.Selected && !x.IsEmptyItem).ToList();
            var allTags = new List<TagModel>();
            // Gathers the tags of every selected line so the dialog can offer them for deletion.
            selectedOrderItems.ForEach(x => { allTags.AddRange(x.Tags.ToList()); });
            ViewParams["InputParameter"] = new NoteOrderEditNavigationModel
            {
                NoteModel = new OrderNoteModel[] { },
                BusinessObjectType = BusinessObjectType.SaleOrder,
                TagModel = new List<TagModel>().ToArray(),
                TagsForDeletion = allTags.DistinctBy(x => x.Text).ToArray(),
                ShowTags = true
            };
            var result = _navigationExplorer.ShowDeleteOrderTagsDialog();
            if (result.Result != null)
            {
                if (result.Result.Value && result.HasOutputResult<List<TagModel>>())
                {
                    var tagsForDeletion = result.GetOutputResult<List<TagModel>>();
                    foreach (var orderItem in selectedOrderItems)
                    {
                        // Removal goes through the line collection's Contains and Remove, so which
                        // tags match depends on TagModel equality rather than on the Text used to
                        // deduplicate the list above.
                        foreach (var tag in tagsForDeletion.Where(tag => orderItem.Tags.Contains(tag)))
                        {
                            orderItem.Tags.Remove(tag);
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Does nothing when tax is not supported, leaving TaxItem as it was. Otherwise it takes
        /// the customer's tax item first, then the warehouse's, then DefaultTaxItem. For example, a
        /// customer without a tax item on a warehouse that has one gets the warehouse's.
        /// </summary>
        private void CheckTaxItem()
        {
            if (!SupportTax)
            {
                return;
            }

            if (SelectedCustomer?.AdditionalInfo?.TaxItem != null)
            {
                TaxItem = SelectedCustomer?.AdditionalInfo?.TaxItem;
            }
            else if (Warehouse?.TaxItem != null)
            {
                TaxItem = Warehouse?.TaxItem;
            }
            else
            {
                TaxItem = DefaultTaxItem;
            }
        }

        private async Task UpdateItemAvailByWarehouse()
        {
            if (Warehouse == null)
            {
                return;
            }

            // Only positive item ids are kept, and Distinct makes sure an item that appears on
            // several lines is asked for only once.
            var items = OrderItems.Select(x => x.Model.Item?.Id).Where(x => x != null && x > 0).Distinct().ToList();
            if (items.Any() != true)
            {
                return;
            }

            IsBusy = true;
            var availableByItem = new Dictionary<long, decimal>();
            // Stock is requested one item at a time, each request awaited before the next.
            foreach (var itemId in items)
            {
                availableByItem[itemId!.Value] = await _warehouseService.LoadInStock(itemId.Value, Warehouse.Id.Value);
            }

            // Each line is compared with the full stock of its item, not with a share of it.
            // Ordered 10 against a stock of 4 becomes 4, while ordered 3 against 4 stays 3.
            foreach (var orderItemViewModel in OrderItems)
            {
                var itemId = orderItemViewModel.Model.Item?.Id;
                decimal? avail = itemId != null && availableByItem.TryGetValue(itemId.Value, out var inStock) ? inStock : null;

                // A lifted comparison with a null avail is false, so lines whose item has no stock
                // entry are left unchanged.
                if (avail < orderItemViewModel.Ordered)
                {
                    orderItemViewModel.Ordered = avail.Value;
                }
            }

            // An exception from the stock request leaves IsBusy set to true.
            IsBusy = false;
        }

        private async Task<bool> SearchItemsByName(SearchFilterModel filter)
        {
            // The search is limited to service items when the order can take only service items,
            // or when service items are shown and service-only search is allowed.
            var showOnlyServiceItems = false;
            if (CanAddOnlyServicedItems)
            {
                showOnlyServiceItems = true;
            }
            else if (ShowServiceItems && CanSearchOnlyServiceItems)
            {
                showOnlyServiceItems = true;
            }

            // The warehouse, allocation warehouse, customer and other-store flag are passed so the
            // service can return stock and pricing for this order's context. Groups and assembly
            // items are included, with ordering units of measure.
            var items = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
            {
                UomType = UnitOfMeasureBusinessObjectType.Ordering,
                IncludeGroups = true,
                IncludeAssemblyItems = true,
                WarehouseId = Warehouse?.Id,
                AllocationWarehouseId = AllocationWarehouse?.Id,
                CheckOtherStock = CheckOtherStores,
                CustomerId = SelectedCustomer?.Id,
                ShowOnlyServiceItems = showOnlyServiceItems,
                ExcludeStorageLocations = DontAutomaticallyAllocateFromStorageLocation
            });

            if (filter.Skip == 0)
            {
                Items = new ObservableRangeCollection<SellingItemModel>(items);
            }
            else
            {
                Items.AddRange(items);
            }

            return items.Any();
        }

        /// <summary>
        /// A value without an Id is ignored. Otherwise the item is added as a line, and the search
        /// selection is cleared once the work is done.
        /// </summary>
        private async Task SetSelectedItem(SellingItemModel value, bool focusItemSearch = false)
        {
            if (value?.Id is null)
            {
                return;
            }


            // Returns early when the command execution manager reports that SelectedSearchItem
            // cannot run. The running mark set next is cleared by SetCommandFinished near the end.
            if (!_commandExecutionManager.CheckCommandCanExecute(nameof(SelectedSearchItem)))
            {
                return;
            }

            _commandExecutionManager.SetCommandRunning(nameof(SelectedSearchItem));
            // Extra item details are fetched only when the search result lacks them. The request
            // uses the same warehouse, customer and stock context as the search.
            if(value.AdditionalInfo == null)
            {
                value.AdditionalInfo = await _itemService.LoadSingleSellingItemsAdditionalInfo(
                new LoadSellingItemsAdditionalInfoModel
                {
                    Ids = new List<long> { value.Id ?? 0 },
                    UomType = UnitOfMeasureBusinessObjectType.Ordering,
                    WarehouseId = Warehouse?.Id,
                    CheckOtherStock = CheckOtherStores,
                    CustomerId = SelectedCustomer?.Id,
                    AllocationWarehouseId = AllocationWarehouse?.Id,
                    ExcludeStorageLocations = DontAutomaticallyAllocateFromStorageLocation
                });
            }
            
            // Service items always take the first placement path below. A threaded assembly takes
            // it when ThreadAssemblyItemAsInventoryIfHasStock is off or InStock is below 1. For
            // example, with the setting on, InStock 0 gives true and InStock 5 gives false.
            var isThereAnyThreadItemInventory = false;
            if (value.Type == ItemType.Service)
            {
                isThereAnyThreadItemInventory = true;
            }
            else if (value.Type == ItemType.ThreadedAssembly)
            {
                isThereAnyThreadItemInventory = !ThreadAssemblyItemAsInventoryIfHasStock || value.InStock < 1;
            }

            // The item goes onto the first empty placeholder line; if there is none, a new empty
            // line is added first.
            var vm = OrderItems.FirstOrDefault(x => x.IsEmptyItem);
            if (vm == null)
            {
                vm = AddNewEmptyOrderItem();
            }

            if (isThereAnyThreadItemInventory)
            {
                var itemVm = OrderItems.FirstOrDefault(x => x.IsEmptyItem);
                var index = OrderItems.IndexOf(itemVm);
                // On this path the line is inserted at the index of the first empty line, and only
                // afterwards is the item set on it.
                OrderItems.Insert(index, vm);
                await vm.SetItemAsync(value);
            }
            else
            {
                // SetItemAsync returns the view model that now holds the item, which may not be
                // vm. It is inserted at the first empty line's index only when OrderItems does not
                // already contain it.
                vm = await vm.SetItemAsync(value);
                if (!OrderItems.Contains(vm))
                {
                    var itemVm = OrderItems.FirstOrDefault(x => x.IsEmptyItem);
                    var index = OrderItems.IndexOf(itemVm);
                    OrderItems.Insert(index, vm);
                }
            }

            var companySettings = await _companySettingsProvider.Get();
            var pointOfSaleItemDescriptionModel = new AddItemPOSDialogResult
            {
                ItemName = value.Name,
                Rate = vm.Rate,
                Qty = vm.Ordered,
                Mode = ControlMode.Add,
                Description = value.DefaultDescriptionType == DefaultItemDescriptionType.Manual ? value.Description : value.SecondaryDescription,
                ShowDescriptionAndTag = companySettings.ShowTagAndDescriptionOnSaleOrderQtyRatePopup
            };
            if (companySettings.ShowRateAndQtyPopupPOS)
            {
                var control = new DialogControl<AddItemPOSDialogResult>(typeof(UserControls.PointOfSale.RateAndQtyDialog));
                // A null dialog result, such as a cancelled dialog, keeps the rate and quantity
                // that SetItemAsync produced.
                pointOfSaleItemDescriptionModel = await control.ShowDialog(pointOfSaleItemDescriptionModel);
                if (pointOfSaleItemDescriptionModel != null)
                {
                    vm.Rate = pointOfSaleItemDescriptionModel.Rate;
                    vm.Ordered = pointOfSaleItemDescriptionModel.Qty;
                    TrySetDescription(vm, pointOfSaleItemDescriptionModel.Description);
                    TrySetTag(vm, pointOfSaleItemDescriptionModel.Tag);
                }
            }

            // Clears the backing field instead of the property and raises the change, so the
            // search box empties. The finished mark then lets the next selection run, and the line
            // numbers and discount flags are refreshed.
            _selectedSearchItem = null;
            RaisePropertyChanged(() => SelectedSearchItem);
            _commandExecutionManager.SetCommandFinished(nameof(SelectedSearchItem));
            this.UpdateItemIndexes();
            this.CheckItemsHasDiscount();

            // Focus is returned to the item search only when the caller asks for it.
            if (focusItemSearch)
            {
                ItemFocusModel = new SetFocusModel { Focus = true };
            }
        }

        private void RecalculateStatusByAvailabilityInternal()
        {
            // Always calls RecalculateStatusByAvailability with false.
            this.RecalculateStatusByAvailability(false);
        }

        private void CopyExpenseActualCostToCost()
        {
            if (Expenses == null || Expenses.Count == 0)
            {
                return;
            }

            var orderedExpenses =
                Expenses.Where(x => x.IsEmptyItem == false).ToList();

            if (orderedExpenses.Count == 0)
            {
                return;
            }

            List<SaleOrderItemExpenseItemViewModel> expensesForCopy = new List<SaleOrderItemExpenseItemViewModel>();

            // If any real expense lines are selected, only those are updated; if none are
            // selected, all real expense lines are. For example, with three expenses and one
            // selected, only that one changes.
            if (orderedExpenses.Count(x => x.Selected == true) > 0)
            {
                expensesForCopy = orderedExpenses.Where(x => x.Selected == true).ToList();
            }
            else
            {
                expensesForCopy = orderedExpenses;
            }

            // Expenses without an actual cost from linked documents keep their current ActualCost.
            foreach (var expense in expensesForCopy.Where(x => x.ExpenseActualCostByLinkedDocuments != null).ToList())
            {
                expense.ActualCost = expense.ExpenseActualCostByLinkedDocuments;
            }
        }

        #endregion
    }
}
