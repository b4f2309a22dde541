/*
 * Keeps the rows of the landed-cost order item grid in LandedCostOrderItems. That list mixes
 * header rows, the tariff and duty rows linked to them, and empty placeholder rows. Adding builds
 * a header row for each new order item, plus a tariff and a duty row when the company settings
 * enable them for that item type, and inserts them before the first empty row. Deleting and
 * clearing remove real rows and then refill the list with empty rows up to EmptyItemsCount. Every
 * path then recomputes HasDiscountRate and refreshes the column selector.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.LandedCost;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.LandedCost.AddToItem;
using OMS.ViewModels.LandedCost.AddToItem.Base;
using static OMS.ViewModels.Core.Locators.DependencyLocatorBase;

#endregion Using Directives

namespace OMS.ViewModels.LandedCost
{
    public partial class LandedCostMainViewModel : BaseViewModel
    {
        /// <summary>
        /// Builds rows for the given items, skipping an item when a row with the same OrderItemType
        /// and OrderItemId is already in the list. When items is non-empty, settings must be
        /// non-null, because it is read for each new item.
        /// </summary>
        private void AddNewLandedOrderItems(IList<LandedCostAddToOrderItemModel> items, CompanySettingsDto settings)
        {
            if (items == null || items.Count == 0)
            {
                return;
            }

            var newLandedOrderItems = new List<LandedCostAddToOrderItemBaseViewModel>();
            // Numbering continues from the count of existing header rows, so with two headers the
            // next new header gets RowNumber 3. Tariff and duty rows get no RowNumber here.
            var lastdRowNumber = LandedCostOrderItems.Count(x =>  x is LandedCostAddToOrderHeaderItemViewModel);
            
            foreach (var item in items)
            {
                // The duplicate check looks only at rows already in LandedCostOrderItems, not at
                // rows built earlier in this loop. Tariff and duty rows share their header's
                // Model, so they match too.
                var existItem = LandedCostOrderItems.FirstOrDefault(x =>
                    x.Model.OrderItemType == item.OrderItemType &&
                    x.Model.OrderItemId == item.OrderItemId);
                if (existItem != null)
                {
                    continue;
                }
                var viewModel = DependencyContainer.Resolve<LandedCostAddToOrderHeaderItemViewModel>();

                viewModel.ParentViewModel = this;
                // Initialize is not awaited, so Model and RowNumber are set while it may still be
                // running.
                viewModel.Initialize().Forget();
                
                viewModel.Model = item;
                
                viewModel.RowNumber = ++lastdRowNumber;

                viewModel.RecalculateCbm();
                
                newLandedOrderItems.Add(viewModel);

                // Tariff and duty rows are skipped for expense items, assets, production requests
                // and container load items on load, even when duty and tariffs are enabled.
                if (settings.VendorUseDutyAndTariffs && item.OrderItemType != BusinessObjectType.ExpenseItem && item.OrderItemType != BusinessObjectType.Asset && item.OrderItemType != BusinessObjectType.ProductionRequest && item.OrderItemType != BusinessObjectType.ContainerLoadOrderProductItemOnLoad)
                {
                    var itemTariff = DependencyContainer.Resolve<LandedCostAddToOrderTariffItemViewModel>();

                    itemTariff.ParentViewModel = this;
                    itemTariff.Initialize().Forget();
                    
                    itemTariff.Model = item;
                    itemTariff.CalculateTariffAmount();

                    // The HeaderItem link and the header's OrderItems list let
                    // DeleteAddToOrderItem remove these child rows together with their header.
                    itemTariff.HeaderItem = viewModel;
                    
                    viewModel.OrderItems.Add(itemTariff);
                    
                    newLandedOrderItems.Add(itemTariff);

                    var itemDuty = DependencyContainer.Resolve<LandedCostAddToOrderDutyItemViewModel>();
                    
                    itemDuty.ParentViewModel = this;
                    itemDuty.Initialize().Forget();
                    
                    itemDuty.Model = item;
                    itemDuty.CalculateDutyAmount();

                    itemDuty.HeaderItem = viewModel;
                    
                    viewModel.OrderItems.Add(itemDuty);
                    
                    newLandedOrderItems.Add(itemDuty);
                }
            }
            
            // Inserting at the index of the first empty row keeps the placeholders after the real
            // rows. With no empty row, the new rows are appended.
            var selectedOrderItem = LandedCostOrderItems.FirstOrDefault(x => x.IsEmptyItem);
            if (selectedOrderItem == null)
            {
                LandedCostOrderItems.AddRange(newLandedOrderItems);
            }
            else
            {
                var selectedOrderItemIndex = LandedCostOrderItems.IndexOf(selectedOrderItem);
                LandedCostOrderItems.InsertRange(newLandedOrderItems, selectedOrderItemIndex);
            }

            UpdateRowIndexes();

            HasDiscountRate = LandedCostOrderItems
                .Any(x => x.DiscountRate != null);

            ColumnSelectorForItems?.Refresh();
        }
        
        /// <summary>
        /// Deletes the checked non-empty rows, or the current SelectedLandedCostOrderItem when no
        /// row is checked and that row is not empty.
        /// </summary>
        private void DeleteAddToOrderItem()
        {
            var itemsForDeleting = LandedCostOrderItems
                .Where(x => x.Selected && x.IsEmptyItem == false).ToList();

            if (itemsForDeleting.Count == 0 && SelectedLandedCostOrderItem != null 
                                            && SelectedLandedCostOrderItem.IsEmptyItem == false)
            {
                itemsForDeleting.Add(SelectedLandedCostOrderItem);
            }

            foreach (var itemForDeleting in itemsForDeleting)
            {
                // Removing a header also removes its tariff and duty rows from the grid. The
                // header's own OrderItems list is left unchanged.
                if (itemForDeleting is LandedCostAddToOrderHeaderItemViewModel itemHeader)
                {
                    foreach (var item in itemHeader.OrderItems)
                    {
                        LandedCostOrderItems.Remove(item);
                    }
                }
                else if (itemForDeleting is LandedCostAddToOrderDutyItemViewModel itemDuty)
                {
                    // A deleted tariff or duty row is unlinked from its header, so the header no
                    // longer lists it.
                    if (itemDuty.HeaderItem?.OrderItems != null && 
                        itemDuty.HeaderItem.OrderItems.Contains(itemForDeleting))
                    {
                        itemDuty.HeaderItem.OrderItems.Remove(itemForDeleting);
                    }
                }
                else if (itemForDeleting is LandedCostAddToOrderTariffItemViewModel itemTariff)
                {
                    if (itemTariff.HeaderItem?.OrderItems != null && 
                        itemTariff.HeaderItem.OrderItems.Contains(itemForDeleting))
                    {
                        itemTariff.HeaderItem.OrderItems.Remove(itemForDeleting);
                    }
                }
                LandedCostOrderItems.Remove(itemForDeleting);
            }

            var emptyItems = new List<LandedCostAddToOrderItemBaseViewModel>();

            // Starting at the current count tops the list up to EmptyItemsCount. For example, 3
            // remaining rows with EmptyItemsCount of 10 adds 7 empty rows; none are added when the
            // count is already at or above it.
            for (int i = LandedCostOrderItems.Count; i < EmptyItemsCount; i++)
            {
                var newEmtyItem = DependencyContainer.Resolve<LandedCostAddToOrderItemBaseViewModel>();

                newEmtyItem.ParentViewModel = this;
                newEmtyItem.IsEmptyItem = true;
                newEmtyItem.Initialize().Forget();
                
                emptyItems.Add(newEmtyItem);
            }

            if (emptyItems.Count > 0)
            {
                LandedCostOrderItems.AddRange(emptyItems);
            }

            CheckSelectAll();

            HasDiscountRate = LandedCostOrderItems
            .Any(x => x.DiscountRate != null);

            ColumnSelectorForItems?.Refresh();
            
            // Validation runs after the rows are removed and the placeholders are added, so it
            // sees the final row set.
            ValidateAppliedToAllocateAmount();

            UpdateRowIndexes();

            RaiseCanExecuteChanged();
        }
        
        /// <summary>
        /// Removes every non-empty row and refills with empty rows in the same way as deletion.
        /// Unlike deletion, it does not renumber rows, re-check select-all, validate amounts or
        /// raise CanExecuteChanged.
        /// </summary>
        private void ClearLandedCostItems()
        {
            var itemsForDeleting = LandedCostOrderItems
                .Where(x => x.IsEmptyItem == false).ToList();

            foreach (var itemForDeleting in itemsForDeleting)
            {
                LandedCostOrderItems.Remove(itemForDeleting);
            }

            var emptyItems = new List<LandedCostAddToOrderItemBaseViewModel>();

            for (int i = LandedCostOrderItems.Count; i < EmptyItemsCount; i++)
            {
                var newEmtyItem = DependencyContainer.Resolve<LandedCostAddToOrderItemBaseViewModel>();

                newEmtyItem.ParentViewModel = this;
                newEmtyItem.IsEmptyItem = true;
                newEmtyItem.Initialize().Forget();

                emptyItems.Add(newEmtyItem);
            }

            if (emptyItems.Count > 0)
            {
                LandedCostOrderItems.AddRange(emptyItems);
            }

            // With only empty rows left, this is true only if an empty row carries a DiscountRate.
            HasDiscountRate = LandedCostOrderItems
            .Any(x => x.DiscountRate != null);

            ColumnSelectorForItems?.Refresh();
        }
    }
}
