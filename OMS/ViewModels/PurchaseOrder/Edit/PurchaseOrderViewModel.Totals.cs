/*
 * Recomputes the purchase order's totals and counts, tracks validation errors for the info and
 * items tabs, creates empty rows, and loads the zone and truck type lookup lists. UpdateTotal is
 * the central method: it sums item and expense amounts into ItemsTotal, ExpensesTotal and Total,
 * copies quantity, SKU, weight, case, pallet and CBM figures into the transaction panel, then
 * derives AmountDue and the payment term info. UpdateCounts and GroupValidationStateChanged read
 * the same OrderItems and Expenses collections and skip rows flagged IsEmptyItem. The search
 * methods fill their lists page by page, replacing the list when Skip is zero and appending
 * otherwise.
 */
using MireDex.Client.ViewModels;
using MireDex.Client.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using OMS.Client.Data;
using OMS.Core.Base.Events;
using OMS.CashRegister;
using OMS.Controls;
using OMS.Core;
using OMS.Domain;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.OrderPaymentTerms;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Helpers;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.Vendor;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Reports;
using OMS.Reports.Client;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Enums.Vendor;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Settings;
using OMS.ViewModels.Item;
using OMS.ViewModels.TransactionPanel;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Vendor.DetailedPanels;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    public partial class PurchaseOrderViewModel : BaseOrderWithCustomDataViewModel<PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>, IAddVendorItemsViewModel
    {
        /// <summary>
        /// Looks up at most one checklist (Take = 1) matching the order's brands and the categories
        /// of its items. When skipIfEmptyCategories is set and no item has a category id, it
        /// returns without searching.
        /// </summary>
        public async Task LoadOrderChecklistAsync(bool skipIfEmptyCategories = false)
        {
            // Category ids from every non-empty item, with null ids dropped and duplicates
            // removed; items with categories {3, 5} and {5} give [3, 5].
            var selectedCategories = OrderItems
                .Where(x => !x.IsEmptyItem && x.SelectedCategories?.Count > 0)
                .SelectMany(x => x.SelectedCategories)
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value)
                .Distinct()
                .ToList();

            if (skipIfEmptyCategories && !selectedCategories.Any())
            {
                return;
            }

            var orderChecklist = await _orderChecklistService.Search(new OrderChecklistFilter
            {
                Type = BusinessObjectType.PurchaseOrder,
                RequiredSearchByBrands = true,
                RequiredSearchByCategories = true,
                BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                CategoryIds = selectedCategories,
                Skip = 0,
                Take = 1
            });

            var orderChecklistFirstOrDefault = orderChecklist.FirstOrDefault();

            // Only a found checklist replaces the current one, so a search with no match leaves
            // the previous OrderChecklist in place.
            if (orderChecklistFirstOrDefault != null)
            {
                OrderChecklist = orderChecklistFirstOrDefault;
            }
        }

        public override void OnCustomOrderDataValueChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any change to custom order data marks the order as changed, whichever property
            // raised the event.
            IsChanged = true;
        }

        public void UpdateCounts()
        {
            // Group footer rows are not counted as items, and empty rows are left out of both
            // counts.
            ItemsCount = OrderItems
                .Count(x => !x.IsEmptyItem
                            && x is not PurchaseOrderGroupFooterItemViewModel);

            ExpensesCount = Expenses.Count(x => !x.IsEmptyItem);
        }

        public void GroupValidationStateChanged(object sender, GenericEventArgs<KeyValuePair<string, bool>> e)
        {
            // EventData.Key names the validation group and Value tells whether it reported errors;
            // the info tab flag copies the value directly.
            if ("Info Tab" == e.EventData.Key)
            {
                InfoTabHasErrors = e.EventData.Value;
            }

            if ("Items Tab" == e.EventData.Key)
            {
                // A reported error sets the flag at once. A report of no errors clears the flag
                // only after the group itself, then the non-empty items, then the non-empty
                // expenses are all found free of errors.
                if (e.EventData.Value)
                {
                    ItemsTabHasErrors = e.EventData.Value;

                    return;
                }

                if (ValidationManager.HasGroupErrors("Items Tab"))
                {
                    ItemsTabHasErrors = true;

                    return;
                }

                var res = OrderItems.Where(x => !x.IsEmptyItem).Any(x => x.HasErrors);

                if (res)
                {
                    ItemsTabHasErrors = true;

                    return;
                }

                var resExpenses = Expenses.Where(x => !x.IsEmptyItem).Any(x => x.HasErrors);

                ItemsTabHasErrors = resExpenses;
            }
        }

        public void ViewItemPriceHistory(PurchaseOrderItemViewModel orderItem)
        {
            // Null-conditional access passes null ids to the panel when no row, item, vendor or
            // unit of measure is selected.
            var param = new VendorPriceHistoryPanelInputParams
            {
                ItemId = orderItem?.SelectedItem?.Id,
                VendorId = SelectedVendor?.Id,
                UnitOfMeasureId = orderItem?.SelectedUnitOfMeasure?.Id,
                BusinessObjectType = BusinessObjectType.PurchaseOrder,
            };

            PriceHistoryDetailedPanelViewModel.ShowTabMode(param);
        }

        public void RaiseServicePoStatus()
        {
            // Makes bindings on ServicePo read its value again.
            RaisePropertyChanged(() => ServicePo);
        }

        /// <summary>
        /// Group header, footer and sub-item rows are resolved and initialised like ordinary empty
        /// rows but are not added to OrderItems; the caller decides where they go.
        /// </summary>
        public PurchaseOrderGroupItemViewModel AddNewEmptyGroupHeaderItem()
        {
            var orderGroupItem = DependencyLocatorBase.DependencyContainer.Resolve<PurchaseOrderGroupItemViewModel>();

            InitializeEmptyItem(orderGroupItem);

            return orderGroupItem;
        }

        public PurchaseOrderGroupFooterItemViewModel AddNewEmptyGroupFooterItem()
        {
            var orderGroupFooterItem = DependencyLocatorBase.DependencyContainer.Resolve<PurchaseOrderGroupFooterItemViewModel>();

            InitializeEmptyItem(orderGroupFooterItem);

            return orderGroupFooterItem;
        }

        public PurchaseOrderGroupSubItemViewModel AddNewGroupSubItem()
        {
            var orderGroupSubItem = DependencyLocatorBase.DependencyContainer.Resolve<PurchaseOrderGroupSubItemViewModel>();

            InitializeEmptyItem(orderGroupSubItem);

            return orderGroupSubItem;
        }

        protected override PurchaseOrderItemViewModel AddNewEmptyOrderItemInternal(bool needAdd)
        {
            var data = DependencyLocatorBase.DependencyContainer.Resolve<PurchaseOrderItemViewModel>();
            InitializeEmptyItem(data);

            // needAdd chooses between appending the new row to OrderItems here and leaving it to
            // the caller.
            if (needAdd) OrderItems.Add(data);

            return data;
        }

        public void SelectionExpenseChanged()
        {
            // The backing field is set directly and the change raised by hand. With no expenses,
            // All returns true, so select-all reads as checked.
            _selectAllExpenses = Expenses.All(y => y.Selected);

            RaisePropertyChanged(() => SelectAllExpenses);

            RaiseCanExecuteChanged();
        }

        public void UpdateTotal()
        {
            // A row counts toward ItemsTotal only if it has a model item and an Amount, is not
            // canceled and is not a group footer view model; a group item view model counts only
            // when its model item type is Footer.
            var items = OrderItems.Where(orderItem => orderItem.Model?.Item != null &&
                                                      (orderItem is not PurchaseOrderGroupItemViewModel ||
                                                       orderItem.Model.Item.Type == ItemType.Footer) &&
                                                      orderItem is not PurchaseOrderGroupFooterItemViewModel &&
                                                      orderItem.Amount != null &&
                                                      orderItem.PurchaseOrderItemStatus != PurchaseOrderItemStatus.Canceled).ToList();

            // Expenses flagged CreateLandedCost are kept out of ExpensesTotal and are added to
            // TotalOtherExpense further down.
            var expenses = GetExpenses().Where(x => x.CreateLandedCost == false).ToList();

            // Each sum is rounded before Total is formed; items of 10 and 5.5 with an expense of 2
            // give ItemsTotal 15.5, ExpensesTotal 2 and Total 17.5.
            ItemsTotal = items.Sum(orderItem => orderItem.Amount ?? 0).RoundTotal();
            ExpensesTotal = expenses.Sum(x => x.Amount ?? 0).RoundTotal();

            Total = ItemsTotal + ExpensesTotal;

            // The quantity, weight and logistics figures use every non-empty row, including
            // canceled and group rows, unlike the amount totals above.
            var orderItems = OrderItems.Where(x => !x.IsEmptyItem).ToList();

            var totalWeight = orderItems.Sum(x => x.Weight ?? 0);

            var totalQty = orderItems.Sum(x => x.Qty ?? 0);

            // Distinct item ids, so the same item on two rows counts as one SKU.
            var noOfSku = orderItems.Where(x => x.ItemId.HasValue).Select(x => x.ItemId.Value).Distinct().ToList().Count;

            var totalCases = orderItems.Sum(x => x.CasePack);

            var totalPallets = orderItems.Sum(x => x.NumberOfPallets);

            var totalCbm = orderItems.Sum(x => x.TotalCBM ?? 0);

            // Weight is rounded and stored on the model first, and the panel gets the rounded
            // value.
            Model.TotalWeight = totalWeight.RoundWeight();

            if (TransactionPanel?.DeliveryTotals != null)
            {
                TransactionPanel.DeliveryTotals.TotalQty = totalQty;
                TransactionPanel.DeliveryTotals.TotalSku = noOfSku;
                TransactionPanel.DeliveryTotals.TotalAmount = ItemsTotal;
                TransactionPanel.DeliveryTotals.TotalWeight = Model.TotalWeight;
                TransactionPanel.DeliveryTotals.TotalCases = totalCases;
                TransactionPanel.DeliveryTotals.TotalPallets = totalPallets;
                TransactionPanel.DeliveryTotals.TotalCBM = totalCbm;
            }

            // If TotalApplied exceeds Total the amount due is zero; otherwise the write-off is
            // also subtracted. With Total 100, applied 30 and write-off 10 the result is 60; with
            // applied 120 it is 0.
            AmountDue = Total - TotalApplied < 0 ? 0.0M : Total - TotalApplied - (WriteOffAmount ?? 0.0M);

            var landedCost = orderItems.Sum(x => x.LandedCostAmount ?? 0);


            if (TransactionPanel?.TransactionTransactionsInfo?.GrandTotal != null)
            {
                TransactionPanel.TransactionTransactionsInfo.GrandTotal.TotalItems = ItemsTotal;

                TransactionPanel.TransactionTransactionsInfo.GrandTotal.TotalExpense = ExpensesTotal;


                // True when any non-empty row has no sale order item ids, whether the list is null
                // or empty.
                TransactionPanel.TransactionTransactionsInfo.GrandTotal.HasItemWithoutSO =
                    OrderItems.Any(x => !x.IsEmptyItem && (x.Model.SaleOrderItemIds == null || x.Model.SaleOrderItemIds.Count == 0));

                // Other expense is the landed-cost expenses plus the landed cost amounts of all
                // non-empty rows.
                TransactionPanel.TransactionTransactionsInfo.GrandTotal.TotalOtherExpense =
                    GetExpenses().Where(x => x.CreateLandedCost).Sum(x => x.Amount ?? 0) + landedCost;

                // GrandTotal recomputes only after all of its inputs above have been set.
                TransactionPanel.TransactionTransactionsInfo.GrandTotal.UpdateTotal();
            }

            RaisePropertyChanged(() => CanShowSaveAndProcess, false);
            RaisePropertyChanged(() => CanShowSaveOverride, false);

            // Runs after Total is final, so subtotal amounts read the updated values.
            CalculateSubtotalAmount();

            if (RelatedPaymentTermOrders != null)
            {
                // Each related payment-term order gets the new Total before CalculateInfo rebuilds
                // PaymentTermInfo from those orders, Total and TotalApplied.
                foreach (var let in RelatedPaymentTermOrders)
                {
                    let.OrderTotal = Total;
                }

                PaymentTermInfo = OrderPaymentTermHelper.CalculateInfo(RelatedPaymentTermOrders.OfType<IOrderPaymentTermViewModel>().ToList(), Total, TotalApplied, orderPaymentTermSettings: TransactionPanel?.OrderInfo?.OrderPaymentTermSettings);

                TransactionPanel?.RaisePropertyChanged(() => TransactionPanel.ShowOrderPaymentTermsTotals, false);
            }
        }

        private async Task<bool> SearchZones(SearchFilterModel filter)
        {
            var zones = await _zoneService.SearchByName(new ZoneFilter(filter.GetNameFilter(), ActiveState.All));

            // Skip 0 starts a fresh list; a later page is appended. Returns false when the page is
            // empty.
            if (filter.Skip == 0)
            {
                Zones = new ObservableRangeCollection<NameDto>(zones);
            }
            else
            {
                Zones.AddRange(zones);
            }

            return zones.Any();
        }

        public async Task<bool> SearchTruckTypesByName(SearchFilterModel filter)
        {
            // The selected id is kept so that, once the list is rebuilt, TruckType points at the
            // matching instance in the new list; it becomes null when the loaded pages don't
            // contain it.
            var selectedTruckTypeId = TruckType?.Id;

            if (filter != null)
            {
                var items = await _truckTypeService.Search(new NameFilter { Name = filter.Search, Skip = filter.Skip, Take = filter.Take });

                if (filter.Skip == 0)
                {
                    TruckTypes = new ObservableRangeCollection<NameDto>(items);
                }
                else
                {
                    TruckTypes.AddRange(items);
                }

                if (selectedTruckTypeId.HasValue)
                {
                    TruckType = TruckTypes.FirstOrDefault(x => x.Id == selectedTruckTypeId);
                }

                return items.Any();
            }

            // A null filter loads nothing and still reports true.
            return true;
        }

        public override object GetHashId(ViewParams viewParams)
        {
            // The key comes from the "InputParameter" view parameter as a nullable long, while the
            // overload below uses the loaded PurchaseOrderId.
            return viewParams.Get<long?>("InputParameter");
        }

        public override object GetHashId()
        {
            return PurchaseOrderId;
        }
    }
}
