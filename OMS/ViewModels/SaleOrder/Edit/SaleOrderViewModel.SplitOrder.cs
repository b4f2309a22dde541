/*
 * Handles several parts of the sale order edit screen: copying expense costs into rates, opening
 * landed-cost screens, pushing the header allocation warehouse down to lines, splitting the order,
 * location tags and payment term commands. Splitting by availability runs in this order: the split
 * manager quick-saves and returns a draft, the draft is stored in SplitOrderDraftJson, and
 * SplitSaleOrder hands it back to the manager and then clears it. Navigation methods fill
 * ViewParams before calling the navigation explorer. Expense and item updates act on the shared
 * Expenses and OrderItems collections and skip empty placeholder rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using FluentValidation;
using Microsoft.VisualStudio.Threading;
using MoreLinq;
using OMS.Core.Base.Events;
using OMS.Domain.Models.Measurements;
using OMS.Domain.Models.SaleOrders;
using OMS.Measurements.ViewModels.DoorMeasurementItems;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.SaleOrder.SplitSaleOrderComparison;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Weak;
using OMS.View;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.LandedCost.DetailedPanels;
using OMS.ViewModels.LandedCost.Managers;
using OMS.ViewModels.LocationTags;
using OMS.ViewModels.PickOrder;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.Edit.PaymentTerms;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.ViewModels.SaleOrder.Managers.Core;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;
using OMS.ViewModels.SaleOrder.SplitSaleOrderComparison;
using OMS.ViewModels.SaleOrder.SplitSaleOrderComparison.Events;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Models.Shared.LandedCost;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel,
        SaleOrderItemViewModel>,
        ICustomerPaymentBasedViewModel, IDiscountableOrderModel, ICanAttachFileViewModel, ISaleOrderViewModel
    {
        /// <summary>
        /// Sets Rate from ActualCost on the non-empty expense lines. When any line is checked, only
        /// checked lines change; otherwise all lines do. For example, with three lines where only
        /// one is checked and its ActualCost is 12.5, just that line's Rate becomes 12.5.
        /// </summary>
        private void CopyExpenseCostToRate()
        {
            if (ReferenceEquals(Expenses, null) || Expenses.Count == 0)
            {
                return;
            }

            // Placeholder rows are dropped before the selection check, so a checked placeholder
            // does not narrow the update.
            List<SaleOrderItemExpenseItemViewModel> items = Expenses.Where(x => !x.IsEmptyItem).ToList();

            if (items.Count == 0)
            {
                return;
            }

            List<SaleOrderItemExpenseItemViewModel> forUpdate = new List<SaleOrderItemExpenseItemViewModel>();

            // Selection works as a filter only when at least one real line is checked.
            if (items.Count(x => x.Selected) > 0)
            {
                forUpdate = items.Where(x => x.Selected).ToList();
            }
            else
            {
                forUpdate = items;
            }

            // Lines without an ActualCost keep their current Rate instead of being set to null.
            foreach (var expenseItemViewModel in forUpdate.Where(x => x.ActualCost.HasValue).ToList())
            {
                expenseItemViewModel.Rate = expenseItemViewModel.ActualCost;
            }
        }

        /// <summary>
        /// Works like CopyExpenseCostToRate, but the source is ExpenseActualCostByLinkedDocuments.
        /// </summary>
        private void CopyExpenseActualCostToRate()
        {
            if (ReferenceEquals(Expenses, null) || Expenses.Count == 0)
            {
                return;
            }

            // Lines with no linked-document cost are removed before the selection check. If line A
            // is checked but has no value and unchecked line B has 40, then no remaining line is
            // checked, so B's Rate becomes 40.
            var items =
                Expenses.Where(x => !x.IsEmptyItem && x.ExpenseActualCostByLinkedDocuments.HasValue).ToList();

            if (items.Count == 0)
            {
                return;
            }

            List<SaleOrderItemExpenseItemViewModel> forUpdate = new List<SaleOrderItemExpenseItemViewModel>();

            if (items.Count(x => x.Selected) > 0)
            {
                forUpdate = items.Where(x => x.Selected).ToList();
            }
            else
            {
                forUpdate = items;
            }

            foreach (var expenseItemViewModel in forUpdate.Where(x => x.ExpenseActualCostByLinkedDocuments.HasValue)
                         .ToList())
            {
                expenseItemViewModel.Rate = expenseItemViewModel.ExpenseActualCostByLinkedDocuments;
            }
        }

        /// <summary>
        /// Opens the landed-cost screen with this order as its source order. The order's
        /// landed-cost links that point at a linked-to line pass that line as a target.
        /// </summary>
        private void OpenLandedCostWindow()
        {
            // A null link list counts as empty. Links with no LinkedToOrderItemId are dropped, so
            // Entities may be an empty list.
            var linkedToItemsDocuments = (LandedOrderLinkedToDocuments ?? new List<LandedCostOrderLinkedDocumentModel>())
                .Where(x => x.LinkedToOrderItemId.HasValue)
                .Select(x => new NameDto
                {
                    Id = x.LinkedToOrderItemId.Value,
                    BusinessObjectType = x.LinkedToOrderItemType
                })
                .ToList();

            // The single source order is this order, identified by its model Id and Number.
            ViewParams["InputParameter"] = new LandedCostInputParameter
            {
                SourceOrders = new List<NameDto>
                {
                    new NameDto { Id = Model.Id, Name = Number, BusinessObjectType = BusinessObjectType.SaleOrder }
                },
                Entities = linkedToItemsDocuments
            };
            _navigationExplorer.ShowLandedCost();
        }

        private void ShowLinkedLandedCost()
        {
            OrderLandedCostLinkedDetailedPanelViewModel.Show(this.LandedOrderLinkedToDocuments);
        }

        /// <summary>
        /// Applies only to non-empty lines that are not processed; processed lines keep their
        /// warehouse data. Every line it touches has Warehouse cleared. AllocationWarehouseId takes
        /// the header AllocationWarehouse only for inventory or assembly items and is null for
        /// everything else.
        /// </summary>
        private void UpdateItemsByAllocationWarehouse()
        {
            if (OrderItems != null)
            {
                foreach (var item in OrderItems.Where(x => !x.IsEmptyItem && x.IsProcessed == false).ToList())
                {
                    if (item.SelectedItemShortModel is null)
                    {
                        item.Model.AllocationWarehouseId = null;
                        item.Model.Warehouse = null;
                    }
                    else if(item.SelectedItemShortModel.Type.IsInventoryOrAssembly())
                    {
                        // A null header AllocationWarehouse makes this id null as well.
                        item.Model.AllocationWarehouseId = AllocationWarehouse?.Id;
                        item.Model.Warehouse = null;
                    }
                    else
                    {
                        item.Model.AllocationWarehouseId = null;
                        item.Model.Warehouse = null;
                    }
                }
            }

            // Expense lines follow the same rules, but their item type comes from SelectedItem.
            if (Expenses != null)
            {
                foreach (var item in Expenses.Where(x => !x.IsEmptyItem && x.IsProcessed == false).ToList())
                {
                    if (item.SelectedItem is null)
                    {
                        item.Model.AllocationWarehouseId = null;
                        item.Model.Warehouse = null;
                    }
                    else if (item.SelectedItem.Type.IsInventoryOrAssembly())
                    {
                        item.Model.AllocationWarehouseId = AllocationWarehouse?.Id;
                        item.Model.Warehouse = null;
                    }
                    else
                    {
                        item.Model.AllocationWarehouseId = null;
                        item.Model.Warehouse = null;
                    }
                }
            }

            // The availability refresh is started but not awaited, so this method returns before
            // availability has been refreshed.
            UpdateItemAvailByWarehouse().Forget();
        }

        /// <summary>
        /// Raised when Requirements have been updated after split was made. 
        /// </summary>        
        public void UpdateRequirementsAfterSplit(IList<DoorMeasurementItemModel> items)
        {
            // Passes the items to the subscribers of UpdateRequirementAfterSplitRequested; with no
            // subscribers nothing happens.
            UpdateRequirementAfterSplitRequested?.Invoke(this, items);
        }

        /// <summary>
        /// Splits Requirements by split Requirements selected by user.
        /// </summary>
        /// <param name="requirementsForSplit">Requirements that were selected by user.</param>
        /// <param name="allRequirements">All requirements. </param>
        public void SplitSaleOrderByRequirements(IList<DoorMeasurementItemViewModel> requirementsForSplit, IList<DoorMeasurementItemViewModel> allRequirements)
        {
            // The split manager does all the work; this view model is passed in so the manager can
            // read and change it.
            _saleOrderSplitManager.SplitSaleOrderRequirements(this, requirementsForSplit, allRequirements);
        }

        public async Task SplitSaleOrderByAvailability()
        {
            await SplitSaleOrderByAvailabilityInternal();
        }

        public async Task SplitSaleOrderItemsByAvailability()
        {
            await _saleOrderSplitManager.SplitSaleOrderItemsByAvailability(this);
        }

        /// <summary>
        /// Returns false and splits nothing when the manager's quick save fails. Otherwise it
        /// returns true, whether or not a draft came back; a null or empty draft skips the split.
        /// </summary>
        public async Task<bool> SplitSaleOrderByAvailabilityInternal()
        {
            var splitEntityResult = await _saleOrderSplitManager.SplitSaleOrderByAvailability(this);

            if (!splitEntityResult.IsQuickSaveSuccessful)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(splitEntityResult.SplitOrderDraftJson))
            {
                // The draft is stored on the view model because SplitSaleOrder reads
                // SplitOrderDraftJson rather than taking it as a parameter.
                SplitOrderDraftJson = splitEntityResult.SplitOrderDraftJson;
                await SplitSaleOrder();

                // A non-empty draft is split and awaited, so failures reach the caller; after
                // that the method waits a fixed three seconds before returning true.
                await Task.Delay(TimeSpan.FromSeconds(3));
            }

            return true;
        }

        /// <summary>
        /// Copies the reservation info and AddIntoExistingPurchaseOrder from the saved originals
        /// back onto the current lines, matching them by Index. No other line fields change.
        /// Originals with no line of the same Index are skipped.
        /// </summary>
        public void RestoreOrderItemsAllocationInfo(IList<SaleOrderItemModel> originalSaleOrderItems)
        {
            if (ReferenceEquals(originalSaleOrderItems, null) || originalSaleOrderItems.Count == 0)
            {
                return;
            }

            foreach (var originalSaleOrderItem in originalSaleOrderItems)
            {
                // Top-level and child originals are both looked up in OrderItems by Index, so
                // child lines must be found there directly.
                var saleOrderItem = OrderItems.FirstOrDefault(x => x.Index == originalSaleOrderItem.Index);

                if (saleOrderItem is not null)
                {
                    saleOrderItem.Model.InStockReservationInfo = originalSaleOrderItem.InStockReservationInfo;
                    saleOrderItem.Model.TransferRequestReservationInfo = originalSaleOrderItem.TransferRequestReservationInfo;
                    saleOrderItem.Model.PurchaseOrderReservationInfo = originalSaleOrderItem.PurchaseOrderReservationInfo;
                    saleOrderItem.Model.ProductionLineRequestReservationInfo = originalSaleOrderItem.ProductionLineRequestReservationInfo;
                    saleOrderItem.Model.AddIntoExistingPurchaseOrder = originalSaleOrderItem.AddIntoExistingPurchaseOrder;
                }

                // Children are restored even when their parent original found no matching line.
                if (originalSaleOrderItem.ChildItems is not null && originalSaleOrderItem.ChildItems.Count > 0)
                {
                    foreach (var originalChildSaleOrderItem in originalSaleOrderItem.ChildItems)
                    {
                        var childSaleOrderItem = OrderItems.FirstOrDefault(x => x.Index == originalChildSaleOrderItem.Index);

                        if (childSaleOrderItem is not null)
                        {
                            childSaleOrderItem.Model.InStockReservationInfo = originalChildSaleOrderItem.InStockReservationInfo;
                            childSaleOrderItem.Model.TransferRequestReservationInfo = originalChildSaleOrderItem.TransferRequestReservationInfo;
                            childSaleOrderItem.Model.PurchaseOrderReservationInfo = originalChildSaleOrderItem.PurchaseOrderReservationInfo;
                            childSaleOrderItem.Model.ProductionLineRequestReservationInfo = originalChildSaleOrderItem.ProductionLineRequestReservationInfo;
                            childSaleOrderItem.Model.AddIntoExistingPurchaseOrder = originalChildSaleOrderItem.AddIntoExistingPurchaseOrder;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// SplitOrderDraftJson is cleared only after the manager call returns. If that call throws,
        /// the draft stays in place.
        /// </summary>
        private async Task SplitSaleOrder()
        {
            await _saleOrderSplitManager.SplitSaleOrder(this, SplitOrderDraftJson);

            SplitOrderDraftJson = null;
        }

        /// <summary>
        /// Enablement checks for the split commands are left to the split manager; this check and
        /// the next one only forward to it.
        /// </summary>
        private bool CanSplitSaleOrder()
        {
            return _saleOrderSplitManager.CanSplitSaleOrder(this);
        }

        private bool CanSplitSaleOrderByAvailability()
        {
            return _saleOrderSplitManager.CanSplitSaleOrderByAvailability(this);
        }

        /// <summary>
        /// Needs CanSplitItemsByAvailability, plus either editing allowed while pick orders are
        /// linked or the order not being limited to serviced items.
        /// </summary>
        private bool CanSplitSaleOrderItemsByAvailability()
        {
            return CanSplitItemsByAvailability
                    && (IsEditingEnabledWithLinkedPickOrders || !CanAddOnlyServicedItems);
        }

        /// <summary>
        /// Saves pending changes before raising the multi-split event, so the comparison is built
        /// on saved data.
        /// </summary>
        private async Task MultiSplitSaleOrder()
        {
            if (IsChanged)
            {
                // Unprocessed orders are quick-saved, and a failed quick save cancels the
                // multi-split. Processed orders save only their items and carry on.
                if (SalesOrderStatus.IsNotProcessed())
                {
                    if (!await _saleOrderSaveDraftManager.QuickSaveQuote(null, false, false))
                    {
                        return;
                    }
                }
                else
                {
                    await _saleOrderSaveDraftManager.SaveSaleOrderItems();
                }
            }

            // The init model takes SplitComparisonDraftJson, not SplitOrderDraftJson. ShipDate
            // keeps only the date part of ShipmentDate.
            RunMultiSplitSaleOrder.Raise(this, new SplitSoInitEventArgs(new SplitSaleOrderComparisonInitModel
            {
                Id = Id,
                CustomerId = SelectedCustomer?.Id,
                ShipDate = ShipmentDate?.Date,
                SplitOrderDraftJson = SplitComparisonDraftJson,
                SaleOrderStatus = SalesOrderStatus!.Value,
            }));
        }

        /// <summary>
        /// Runs OpenSoTerms, which does nothing when the order's terms have no source template.
        /// </summary>
        public DelegateCommand OpenSoTermsCommand => GetCommand(() => OpenSoTermsCommand, OpenSoTerms);

        public void OnCustomerChanged()
        {
            CustomerChanged.Raise(this, EventArgs.Empty);
        }

        #region Commands

        /// <summary>
        /// Binds the location tag row-open action to OpenLocationTag, which receives the clicked
        /// row.
        /// </summary>
        public AsyncDelegateCommand<LocationTagRowViewModel> OpenLocationTagCommand =>
            GetAsyncCommand<AsyncDelegateCommand<LocationTagRowViewModel>,LocationTagRowViewModel>(() => OpenLocationTagCommand, OpenLocationTag);

        public SimpleAsyncDelegateCommand AddLocationTagZoneCommand => GetAsyncCommand(() => AddLocationTagZoneCommand, AddLocationTagZone);

        /// <summary>
        /// The row argument is ignored; history always opens for the whole order by Id and sale
        /// order type.
        /// </summary>
        public AsyncDelegateCommand<LocationTagRowViewModel> OpenLocationTagHistoryCommand =>
            GetAsyncCommand<AsyncDelegateCommand<LocationTagRowViewModel>,LocationTagRowViewModel>(() => OpenLocationTagHistoryCommand, t => _locationTagsController.OpenHistory(Id, BusinessObjectType.SaleOrder));

        /// <summary>
        /// The three commands are attached to the LocationTags panel before the controller loads
        /// the order's tags into it.
        /// </summary>
        private async Task InitLocationTags()
        {
            LocationTags.OpenRowCommand = OpenLocationTagCommand;
            LocationTags.AddNewZoneCommand = AddLocationTagZoneCommand;
            LocationTags.OpenHistoryCommand = OpenLocationTagHistoryCommand;
            await _locationTagsController.Load(LocationTags, Id, BusinessObjectType.SaleOrder);
        }

        public SimpleAsyncDelegateCommand SetCorrespondingPaymentTermCommand => GetAsyncCommand(() => SetCorrespondingPaymentTermCommand, SetCorrespondingPaymentTerm);

        /// <summary>
        /// Does nothing when RelatedPaymentTermOrders is null; otherwise every related order row is
        /// collapsed.
        /// </summary>
        public DelegateCommand CollapseAllPaymentTermsOrdersCommand => GetCommand(() => CollapseAllPaymentTermsOrdersCommand,
            () =>
            {
                RelatedPaymentTermOrders?.ForEach(x => x.IsExpanded = false);
            });

        #endregion Commands

        /// <summary>
        /// Marks the order so its next save applies the landed cost again, to the checked expense
        /// lines (to all of them when none is checked).
        /// </summary>
        private void ReapplyLandedCost()
        {
            // Collects the Ids of checked, non-empty, saved expense lines; unsaved lines have no
            // Id and are left out. A null Expenses collection gives an empty list. For example,
            // two checked lines, one with Id 7 and one unsaved, give [7].
            var expenseIds = Expenses?
                .Where(x => !x.IsEmptyItem && x.Selected && x.Model.Id.HasValue)
                .Select(x => x.Model.Id.Value)
                .ToList() ?? new List<long>();

            Model.ReapplyLandedCost = true;
            // An empty selection is stored as null rather than as an empty list.
            Model.ReapplyLandedCostExpenseIds = expenseIds.Count > 0 ? expenseIds : null;
            // Only marks the view model as changed; nothing is saved here.
            IsChanged = true;
        }

        /// <summary>
        /// Opens the order payment term template the order's terms were created from.
        /// </summary>
        private void OpenSoTerms()
        {
            // When there is no template Id, including when OrderPaymentTermSettings is null, no
            // screen opens.
            var templateId = Model.OrderPaymentTermSettings?.CreatedFromTemplateId;
            if (templateId == null)
            {
                return;
            }

            // The template opens read-only, with its Id passed through ViewParams.
            ViewParams["Id"] = templateId;
            ViewParams["ViewMode"] = true;
            _navigationExplorer.ShowOrderPaymentTermsEdit();
        }

        /// <summary>
        /// Opens the location tag dialog on the clicked tag row of the order's ship orders.
        /// </summary>
        private Task<bool> OpenLocationTag(LocationTagRowViewModel row)
        {
            // A null row sends a null tag Id, the same call AddLocationTagZone makes.
            return _locationTagsController.OpenManageTag(LocationTags, row?.Id, Model.ShipOrderIds, Number, BusinessObjectType.SaleOrder);
        }

        /// <summary>
        /// Opens the location tag dialog to put the order's ship orders into a new zone.
        /// </summary>
        private Task<bool> AddLocationTagZone()
        {
            // A null tag Id asks the dialog for a new zone instead of an existing tag.
            return _locationTagsController.OpenManageTag(LocationTags, null, Model.ShipOrderIds, Number, BusinessObjectType.SaleOrder);
        }
    }
}
