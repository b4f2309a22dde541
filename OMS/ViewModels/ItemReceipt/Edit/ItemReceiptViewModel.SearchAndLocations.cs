/*
 * Part of the item receipt editor view model that tracks unsaved edits, loads paged vendor and
 * item search results, opens archive item dialogs, and keeps each receipt line's per-location
 * split consistent with its received quantity. Event handlers from the scan panel and allocation
 * report start async work with Forget, so they are not awaited. CheckItemLocationsInfo reads
 * ItemViewModel.ReceivedQty and SelectedLocation and rewrites Model.LocationInfo in place. The
 * Show* predicates decide column visibility from mode flags and form builder settings.
 */
using Microsoft.VisualStudio.Threading;
using Newtonsoft.Json;
using OMS.Core.Base.Events;
using OMS.Domain.Base;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.ProductionRequest;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Vendor;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.Models.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using OMS.ECommerce.Models;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.OrderAllocationInfo;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Reports.Client;
using OMS.ViewModels.ArchiveItem;
using OMS.ViewModels.ArchiveItem.Models;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.ViewModels.SaleOrder;
using OMS.View;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.UnitOfMeasure;
using OMS.Server.ApiResponse.Shared;
using OMS.View.Core.UserControls;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    public partial class ItemReceiptViewModel :
        BaseOrderWithCustomDataViewModel
        <
            ItemReceiptModel, ItemReceiptItemModel, ItemReceiptItemViewModel
        >,
        IOrderViewModel,
        IHandleEscOrder,
        IAskAndQuickSaveViewModel<ItemReceiptModel>,
        IContainsMarkerDetailedPanel
    {
        /// <summary>
        /// After the base update, marks the order as edited unless SuppressPropertyChange is on;
        /// Changed is set even when the base result reports no change.
        /// </summary>
        protected override bool SetProperty(Expression<Func<object>> firstExpression, Expression<Func<object>> secondExpression, object obj, object value,
            bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
        {
            var result = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);
            if (!SuppressPropertyChange)
                Changed = true;
            return result;
        }

        /// <summary>
        /// Raised by SetProperty; nothing in this part clears it.
        /// </summary>
        public bool Changed { get; set; }

        #region Event handlers

        /// <summary>
        /// Event handlers return void, so the async refresh is started and its task discarded.
        /// </summary>
        private void ScanItemsDetailedPanelViewModelRefreshedOrder(object sender, EventArgs e)
        {
            RefreshInternal().Forget();
        }
        private void ScanItemsDetailedPanelViewModelOnAddedItems(object sender, EventArgs e)
        {
            ScanItemsDetailedPanelViewModelOnAddedItems().Forget();
        }

        #endregion

        #region Save/Quick Save/Close


        #endregion

        #region Methods

        #region Print Order Allocation Report

        /// <summary>
        /// Unwraps the event payload and starts the print without waiting for its result.
        /// </summary>
        private void PrintOrderAllocationInfo(object sender, GenericEventArgs<IList<OrderAllocationInfoGroupDto>> groups)
        {
            PrintOrderAllocationInfo(groups.EventData).Forget();
        }

        /// <summary>
        /// Prints the allocation report of the given groups.
        /// </summary>
        private Task<bool> PrintOrderAllocationInfo(IList<OrderAllocationInfoGroupDto> groups)
        {
            return _reportsPrintService.PrintOrderAllocationInfoReport(groups);
        }

        #endregion

        #region Method Search By Name

        /// <summary>
        /// Page loading: Skip == 0 replaces Vendors with a new collection, later pages append.
        /// Returns whether this page had any rows.
        /// </summary>
        async private Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            var data = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));

            if (filter.Skip == 0)
                Vendors = new ObservableRangeCollection<VendorListDto>(data);
            else
                Vendors.AddRange(data);

            return data.Any();
        }

        #endregion

        /// <summary>
        /// Only the vendor and warehouse are passed as context; the vendor id goes in the
        /// CustomerId field.
        /// </summary>
        protected async Task<bool> OpenArchiveItemsDialog(string search)
        {
            return await _archiveItemManager.OpenAddItemDialog(new ArchiveItemOpenDialogParam
            {
                Search = search,
                CustomerId = SelectedVendor?.Id,
                WarehouseId = Warehouse?.Id,
                UnitOfMeasureBusinessObjectType = UnitOfMeasureBusinessObjectType.ItemReceipt
            });
        }

        /// <summary>
        /// Wraps the archive add in the busy indicator and always returns true once the call
        /// completes.
        /// </summary>
        private async Task<bool> AddNewItem(string value)
        {
            Wait(true);
            
            await _archiveItemManager.AddNewItem(new ArchiveItemOpenDialogParam
            {
                Search = value, 
                CustomerId = SelectedVendor?.Id, 
                WarehouseId = Warehouse?.Id, 
                UnitOfMeasureBusinessObjectType = UnitOfMeasureBusinessObjectType.ItemReceipt
            });
            
            Wait(false);
            
            return true;
        }

        /// <summary>
        /// Item search for receipts: includes assembly items and raw materials, excludes discount
        /// items, and narrows by the current warehouse and vendor when set. Paging follows
        /// SearchVendorsByName: Skip == 0 replaces SearchItems, otherwise the page is appended.
        /// </summary>
        async public Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
        {
            var itemFilter = new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
            {
                UomType = UnitOfMeasureBusinessObjectType.ItemReceipt,
                IncludeAssemblyItems = true,
                WarehouseId = Warehouse?.Id,
                VendorId = SelectedVendor?.Id,
                ForceLoadRawMaterials = true,
                ExcludeDiscountItems = true
            };

            var data = await _itemService.Search(itemFilter);

            if (filter.Skip == 0)
                SearchItems = new ObservableRangeCollection<SellingItemModel>(data);
            else
                SearchItems.AddRange(data);
            
            return data.Any();
        }

        #endregion

        #region Markers

        /// <summary>
        /// Public synchronous entry point; the save runs in the background.
        /// </summary>
        public void MarkerDetailedPanelSave(ItemMarkerWizardResultModel model)
        {
            MarkerDetailedPanelSaveInternal(model).Forget();
        }

        #region CheckItemLocationsInfo

        /// <summary>
        /// Rows with no SaleOrder are the standard row; the first is used. If the sum of all row
        /// Qty values differs from ReceivedQty, the standard row absorbs the difference. For
        /// example, received 10 with standard 4 and a sale order row 3 gives sum 7, so the standard
        /// row becomes 7. When no rows exist, a single standard row holding the full received
        /// quantity is built instead.
        /// </summary>
        public void CheckItemLocationsInfo(ItemReceiptItemViewModel itemViewModel)
        {
            if (itemViewModel.Model.LocationInfo?.Count > 0)
            {
                var standardOrderedInfoModel = itemViewModel.Model.LocationInfo.FirstOrDefault(x => x.SaleOrder == null);

                // An empty standard row defaults to the line's selected location.
                if (standardOrderedInfoModel != null && standardOrderedInfoModel.InventoryLocation == null)
                    standardOrderedInfoModel.InventoryLocation = itemViewModel.SelectedLocation;

                if (standardOrderedInfoModel != null)
                {
                    var receivedLocationQty = itemViewModel.Model.LocationInfo.Sum(x => x.Qty.GetValueOrDefault());

                    // A null ReceivedQty counts as different, fails the greater-than test below,
                    // and is treated as zero, which drains all rows.
                    if (itemViewModel.ReceivedQty != receivedLocationQty)
                    {
                        if (itemViewModel.ReceivedQty > receivedLocationQty)
                        {
                            var receivedOverflowQty = itemViewModel.ReceivedQty - receivedLocationQty;
                            standardOrderedInfoModel.Qty += receivedOverflowQty;
                        }
                        else
                        {
                            // Amount to remove from the rows to get back down to ReceivedQty.
                            var overflowQty = receivedLocationQty - (itemViewModel.ReceivedQty ?? decimal.Zero);

                            // Strictly greater, so a standard row equal to the excess is zeroed by
                            // the loop below.
                            if (standardOrderedInfoModel.Qty > overflowQty)
                                standardOrderedInfoModel.Qty -= overflowQty;
                            else
                            {
                                // OrderBy puts false before true, so standard rows are drained
                                // before sale order rows. Example: received 2, standard 3, sale
                                // order row 4: excess 5, standard becomes 0 with 2 left, sale
                                // order row becomes 2.
                                foreach (var model in itemViewModel.Model.LocationInfo.OrderBy(x => x.SaleOrder != null))
                                {
                                    if (overflowQty > model.Qty)
                                    {
                                        // The ?? applies to the whole difference; model.Qty is
                                        // non-null here because the comparison above succeeded.
                                        overflowQty = overflowQty - model.Qty ?? decimal.Zero;
                                        model.Qty = decimal.Zero;
                                        if (overflowQty <= decimal.Zero) 
                                            break;
                                    }
                                    else
                                    {
                                        model.Qty = model.Qty - overflowQty;
                                        break;
                                    }
                                }
                            }
                        }
                    
                    }
                }

                // Runs after the quantity reconciliation. It adds a row for each not-received sale
                // order that has none. The new rows carry only SaleOrderQty, so the Qty total
                // stays the same. Existing rows only get SaleOrderQty filled when it is null.
                if (itemViewModel.Model.NotReceivedSaleOrderQtyInfo?.Count > 0)
                {
                    foreach (var model in itemViewModel.Model.NotReceivedSaleOrderQtyInfo)
                    {
                        var saleOrderInfoModel =
                            itemViewModel.Model.LocationInfo.FirstOrDefault(x => x.SaleOrder?.Id == model.Id);

                        if (saleOrderInfoModel == null)
                        {
                            // SaleOrder stays null if the id is not found in Model.SaleOrders or
                            // that list is null.
                            itemViewModel.Model.LocationInfo.Add(new ItemReceiptItemLocationInfoModel
                            {
                                SaleOrder = itemViewModel.Model.SaleOrders
                                    ?.FirstOrDefault(x => x.Id == model.Id),
                                SaleOrderQty = model.Qty
                            });
                        }
                        else if (saleOrderInfoModel.SaleOrderQty == null)
                            saleOrderInfoModel.SaleOrderQty = model.Qty;
                    }
                }
            }
            else
            {
                // Replaces any null or empty list.
                itemViewModel.Model.LocationInfo = new List<ItemReceiptItemLocationInfoModel>
                {
                    new()
                    {
                        InventoryLocation = itemViewModel.SelectedLocation, Qty = itemViewModel.ReceivedQty ?? decimal.Zero
                    }
                };

                if (itemViewModel.Model.NotReceivedSaleOrderQtyInfo?.Count > 0)
                {
                    // Same sale order rows as the branch above, but with no existing rows to match
                    // against.
                    foreach (var model in itemViewModel.Model.NotReceivedSaleOrderQtyInfo)
                        itemViewModel.Model.LocationInfo.Add(new ItemReceiptItemLocationInfoModel
                        {
                            SaleOrder = itemViewModel.Model.SaleOrders
                                ?.FirstOrDefault(x => x.Id == model.Id),
                            SaleOrderQty = model.Qty
                        });
                }
            }
        }

        #endregion

        #region AddNewVendor, EditVendor

        protected void AddSearchResultFromArchiveEventHandler(object sender, AddItemFromArchiveResultEventArgs e)
        {
            AddSearchResultFromArchive(e.Data).Forget();
        }

        /// <summary>
        /// Delegates adding archive results to the shared helper, typed to this order and its line
        /// view model.
        /// </summary>
        protected async Task<bool> AddSearchResultFromArchive(AddItemFromArchiveResult result)
        {
            return await ViewModelArchiveItemEx.AddSearchResultFromArchiveToOrder<ItemReceiptViewModel, ItemReceiptItemViewModel>(this, result);
        }

        void OpenVendorEdit()
        {
            // The vendor id is passed as is, and may be null when no vendor is selected.
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Vendor, SelectedVendor?.Id);
        }

        /// <summary>
        /// OpenVendorList reads SelectedVendor.Name without a null check, so it depends on being
        /// called only when this returns true.
        /// </summary>
        bool CanOpenVendorList() => SelectedVendor?.Id != null;
        void OpenVendorList()
        {
            // Puts the vendor name into ViewParams before the vendor list is shown.
            ViewParams["OpenVendorListName"] = SelectedVendor.Name;
            _navigationExplorer.ShowVendorList();
        }

        #endregion

        #endregion


        #region Other

        /// <summary>
        /// The Net column appears only for drop-ship receipts linked to sale orders.
        /// </summary>
        bool ShowNet()
        {
            return IsDropShipMode && HasLinkedSaleOrders;
        }

        /// <summary>
        /// All three must hold; comparing to true treats a missing settings object or property as
        /// hidden.
        /// </summary>
        bool ShowDamaged()
        {
            return IsReceive && IsNonDropShip
                             && _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemReceipt
                                 ?.ManufacturePartNumber?.DisplayOnUi == true;
        }

        /// <summary>
        /// Same condition as ShowNet.
        /// </summary>
        bool ShowTotalPrice()
        {
            return IsDropShipMode && HasLinkedSaleOrders;
        }

        bool ShowUnitPerCaseColumn()
        {
            // The column needs carton mode and the item UnitsPerCase setting to include the
            // AliasValue display option; missing settings count as false.
            return UseCartons 
                   && _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.UnitsPerCase?.DisplayOnUiSelectorSelectedOptions
                       ?.Any(x => x.Type == DisplaySelectorType.AliasValue) == true;
        }
        
        bool ShowNumOfCasesColumn()
        {
            // Same rule as ShowUnitPerCaseColumn, applied to the NumOfCases setting.
            return UseCartons 
                   && _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfCases?.DisplayOnUiSelectorSelectedOptions
                       ?.Any(x => x.Type == DisplaySelectorType.AliasValue) == true;
        }
        
        #endregion
    }
}
