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

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel,
        SaleOrderItemViewModel>,
        ICustomerPaymentBasedViewModel, IDiscountableOrderModel, ICanAttachFileViewModel, ISaleOrderViewModel
    {
        /// <summary>
        /// When any non-empty expense is selected, only the selected ones are updated; otherwise
        /// every non-empty expense is. Rows without an actual cost keep their rate.
        /// </summary>
        private void CopyExpenseCostToRate()
        {
            if (ReferenceEquals(Expenses, null) || Expenses.Count == 0)
            {
                return;
            }

            List<SaleOrderItemExpenseItemViewModel> items = Expenses.Where(x => !x.IsEmptyItem).ToList();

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

            foreach (var expenseItemViewModel in forUpdate.Where(x => x.ActualCost.HasValue).ToList())
            {
                expenseItemViewModel.Rate = expenseItemViewModel.ActualCost;
            }
        }

        /// <summary>
        /// Like CopyExpenseCostToRate, but the rate comes from the actual cost taken from linked
        /// documents. Rows without that value are excluded before the selection check, so a
        /// selected row with no linked cost leaves the whole non-empty set to be updated.
        /// </summary>
        private void CopyExpenseActualCostToRate()
        {
            if (ReferenceEquals(Expenses, null) || Expenses.Count == 0)
            {
                return;
            }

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
        /// An existing single active landed cost in CostCenter mode opens directly without building
        /// a filter. Good-receipt mode gathers purchase receipts and stops with a message when none
        /// qualify. Cost-center mode opens either the existing landed cost or a new one built from
        /// the freight provider. Every other mode goes through the view-model factory.
        /// </summary>
        private async void OpenLandedCostWindow()
        {
            var existingLandedCost = OrderLandedCostLinkedDetailedPanelViewModel.GetSingleLinkedActiveLandedCostOrDefault(LandedOrderLinkedToDocuments);

            if (!ReferenceEquals(existingLandedCost, null) && LandedCostOptionType == Domain.Models.Landed.LandedCostType.CostCenter)
            {               
                OrderLandedCostLinkedDetailedPanelViewModel.OpenExisting(existingLandedCost);
                return;
            }

            LandedCostCenterViewModel landedCostWindow;

            FreightProvider provider;

            // An invoiced order looks up completed landed costs; every other status looks up
            // active ones.
            var landedCostStatus = SalesOrderStatus == SaleOrderStatus.Invoice ? OrderStatusOption.Completed : OrderStatusOption.Active;

            var filter = new GetOrderLandedCostViewModelFilter
            {
                LandedCostStatusOption = landedCostStatus,
                OrderId = Id,
                BusinessObjectType = BusinessObjectType,
                LandedCostType = LandedCostOptionType,
            };

            if (LandedCostOptionType == Domain.Models.Landed.LandedCostType.GoodReceipt)
            {
                List<PurchaseReceiptLinkDto> purchaseReceipts = new List<PurchaseReceiptLinkDto>();

                if (!IsFreightItemLinkedWithGR)
                {

                    // Receipts come from the items' own purchase receipt links when some freight
                    // is not linked to item receipt items, and from the related purchase orders
                    // otherwise.
                    if (IsAnyFreightNotLinkedToItemPRItems)
                    {
                        var purchaseReceiptIds = OrderItems.Where(x => !x.IsEmptyItem && !ReferenceEquals(x.PurchaseReceiptItem, null))
                                                 .Select(x => x.PurchaseReceiptItem.Id)
                                                 .ToList();

                        // With no linked receipt ids, the list stays empty and the count check
                        // below shows the "nothing to allocate" message.
                        if (purchaseReceiptIds.Count > 0)
                        {
                            purchaseReceipts = OrderLandedCostLinkedDetailedPanelViewModel.GetPurchaseReceiptsByIdsWithLoad(purchaseReceiptIds);

                            // Receipts already tied to an active landed cost are filtered out
                            // before the apply-method check, so only unlinked receipts must agree.
                            purchaseReceipts = OrderLandedCostLinkedDetailedPanelViewModel.GetPurchaseReceiptsWithNotLinkedToActiveLandedCosts(purchaseReceipts);

                            if (OrderLandedCostLinkedDetailedPanelViewModel.IsAllegibleForLandedCostSameApplyMethodMix(purchaseReceipts) == false)
                            {
                                MessageBoxService.Show(
                                "Not all Purchase Receipt linked to Order have the same Apply by type for Landed cost. Not acceptable.",
                                "Landed cost", MessageBoxButton.OK);
                                return;
                            }
                        }
                    }
                    else
                    {
                        var purchaseOrderIds = OrderLandedCostLinkedDetailedPanelViewModel.CollectPurchaseOrderIdsFromItemOrders(OrderItems.ToList());

                        purchaseReceipts = OrderLandedCostLinkedDetailedPanelViewModel.GetPurchaseReceiptsFromPurchaseOrdersWithLoad(purchaseOrderIds);

                        purchaseReceipts = OrderLandedCostLinkedDetailedPanelViewModel.GetPurchaseReceiptsWithNotLinkedToActiveLandedCosts(purchaseReceipts);

                        if (OrderLandedCostLinkedDetailedPanelViewModel.IsAllegibleForLandedCostSameApplyMethodMix(purchaseReceipts) == false)
                        {
                            MessageBoxService.Show(
                                $"{Res.LandedCostWindow} cannot be created for this Order as it does not contain any Freight G/L item linked with Purchase Orders with Receipts! Make sure all the required items have links to existing POs.",
                                $"{Res.LandedCostWindow} Info", MessageBoxButton.OK);
                            return;
                        }
                    }

                    if (purchaseReceipts.Count == 0)
                    {
                        MessageBoxService.Show(
                       "Any Freight item in the order is not linked to any Item PR item and Purchase Receipt items not linked(PR items for PO items of the order). There is nothing to allocate.",
                       "Landed cost allocation", MessageBoxButton.OK);
                        return;
                    }
                }
                else
                {
                    // For trade in case
                    if (OrderLandedCostLinkedDetailedPanelViewModel.TryGetAllRelatedPurchaseReceiptsFromAllOrderItems(                        
                        this.OrderItems.ToList(),
                        logErrorIfNotPossible: true, customErrorMessage : "Cannot get related Purchase Receipts for Trade In case, something wrong. Sorry!",
                        out var purchaseReceiptsResult))
                    {
                        purchaseReceipts = purchaseReceiptsResult;

                        if (purchaseReceipts.Count == 0)
                        {
                            MessageBoxService.Show(
                                "Any Freight item in the order is not linked to Item PR. There is nothing to allocate.",
                                "Landed cost allocation", MessageBoxButton.OK);
                            return;
                        }

                        // Here the active-landed-cost filter runs after the empty check, so a
                        // fully linked set reaches the distinct-id check below with zero ids.
                        purchaseReceipts = OrderLandedCostLinkedDetailedPanelViewModel.GetPurchaseReceiptsWithNotLinkedToActiveLandedCosts(purchaseReceipts);

                    }
                }

                // Duplicate receipt ids are removed before they go into the filter.
                filter.PurchaseReceiptIds = purchaseReceipts.Select(x => x.Id).Distinct().ToList();                

                if (filter.PurchaseReceiptIds.Count == 0)
                {
                    MessageBoxService.Show(
                        "Not all Purchase Receipt linked to Order have the same Apply by type for Landed cost. Not acceptable.",
                        "Landed cost", MessageBoxButton.OK);
                    return;
                }                
            }


            if (LandedCostOptionType == Domain.Models.Landed.LandedCostType.GoodsReceiptManual)
            {
                // The inner type check repeats the outer one, so only IsTransferOrder decides this
                // branch. TransferOrderDestinationWarehouse must be non-null here.
                if (IsTransferOrder && LandedCostOptionType == Domain.Models.Landed.LandedCostType.GoodsReceiptManual)
                {
                    filter.IsTransferOrder = true;
                    filter.TransferOrderDestinationWarehouseId = TransferOrderDestinationWarehouse.Id;
                    LandedOrderLinkedToDocuments = OrderLandedCostLinkedDetailedPanelViewModel.LinkToDocumentFromViewModel(LandedOrderLinkedToDocuments,
                        this, OrderLandedCostLinkedDetailedPanelViewModel.bmGetBusinessObjectTypeFromOrderBusinessObjectType);
                }
            }

            if (LandedCostOptionType == Domain.Models.Landed.LandedCostType.CostCenter)
            {
                if (!ReferenceEquals(existingLandedCost, null))
                {
                    var existingLandedCostFilter = new GetOrderLandedCostViewModelFilter();
                    existingLandedCostFilter.Init(existingLandedCost.Id);
                    var editViewModel = await ServicesContainer.Instance.LandedCostManagementService.GetSingleLandedCostOrderEditViewModel(existingLandedCostFilter);
                    // The order adds itself as a linked document only when it is linked to a
                    // purchase order; a new landed cost below always adds the link.
                    if (OrderLinkedToPOForLandedCost)
                    {
                        LandedOrderLinkedToDocuments.AddNew(new LinkToDocumentViewModel(this.Id, this.BusinessObjectType, this.OrderNumber));
                    }
                    landedCostWindow = OrderLandedCostLinkedDetailedPanelViewModel.GetOpeningOrderViewInstance(editViewModel, LandedOrderLinkedToDocuments);

                    // Cost centers loaded with the existing landed cost are cleared before the
                    // window is shown.
                    landedCostWindow.OrderCostCenters.CostCenters.Clear();
                }
                else
                {
                    // With a purchase-order link, the freight provider comes from the primary
                    // purchase order; otherwise it comes from the selected customer. The matching
                    // object must be non-null.
                    if (OrderLinkedToPOForLandedCost)
                    {
                        provider = await ServicesContainer.Instance.LandedCostManagementService.GetFreightProviderViewModel(PrimaryPurchaseOrder.Id);
                    }
                    else
                    {
                        provider = await ServicesContainer.Instance.LandedCostManagementService.GetFreightProviderById(SelectedCustomer.FreightProviderId);
                    }                   
                    LandedCostCenterDto landedCostDto = new LandedCostCenterDto(Id, this.Number, BusinessObjectType.ToString(), null, null, provider, Warehouse, ToShipmentMethodDto(), IsBackorder);                 
                    var landedCostOrderEditViewModel = ToLandedCostOrderEditViewModel(landedCostDto);
                    LandedOrderLinkedToDocuments.AddNew(new LinkToDocumentViewModel(this.Id, this.BusinessObjectType, this.OrderNumber));
                    landedCostWindow = OrderLandedCostLinkedDetailedPanelViewModel.GetOpeningOrderViewInstance(landedCostOrderEditViewModel, LandedOrderLinkedToDocuments);
                }
                landedCostWindow.LandedCostOptionType = LandedCostOptionType;
            }
            else
            {
                var getSaleOrderLandedCostEditViewModelModel = new GetSaleOrderLandedCostEditViewModelModel();
                getSaleOrderLandedCostEditViewModelModel.SaleOrder = this;
                getSaleOrderLandedCostEditViewModelModel.OpenExisting = existingLandedCost != null;
                getSaleOrderLandedCostEditViewModelModel.OpenExistingLandedCostId = existingLandedCost != null ? existingLandedCost.Id : null;
                getSaleOrderLandedCostEditViewModelModel.LandedCostItemsTooltipText = LandedCostItemsTooltipText;
                getSaleOrderLandedCostEditViewModelModel.PreCalculateLandedCostDistributionEvenly = PreCalculateLandedCostDistributionEvenly;
                getSaleOrderLandedCostEditViewModelModel.IsAnyFreightNotLinkedToItemPRItems = IsAnyFreightNotLinkedToItemPRItems;
                getSaleOrderLandedCostEditViewModelModel.IsFreightItemLinkedWithGR = IsFreightItemLinkedWithGR;

                landedCostWindow = await ViewModelFactory.
                   CreateAsync<LandedCostCenterViewModel,
                        GetSaleOrderLandedCostEditViewModelModel,
                        ILandedCostManagementService>(ServicesContainer.Instance.LandedCostManagementService,
                   getSaleOrderLandedCostEditViewModelModel);
                landedCostWindow.IsLinkGoodReceiptItemsToGrid = IsLinkGoodReceiptItemsToGrid;
                landedCostWindow.IsRecalculateEnabledDirectly = IsRecalculateEnabledDirectly;
                landedCostWindow.PreCalculateLandedCostDistributionEvenly = PreCalculateLandedCostDistributionEvenly;
            }

            // The window's owner is the linked purchase order object when there is one, and the
            // selected customer otherwise.
            if (OrderLinkedToPOForLandedCost)
            {
                OrderLandedCostLinkedDetailedPanelViewModel.Show(OrderLinkedToPOForLandedCostObject, landedCostWindow);
            }
            else
            {
                OrderLandedCostLinkedDetailedPanelViewModel.Show(Customer.CreateViewSaleOrderCustomerShortDto(SelectedCustomer), landedCostWindow);
            }

        }

        private void ShowLinkedLandedCost()
        {
            OrderLandedCostLinkedDetailedPanelViewModel.Show(this.LandedOrderLinkedToDocuments);
        }

        /// <summary>
        /// Only items that are neither empty placeholders nor processed are changed. Inventory and
        /// assembly items take the order's allocation warehouse id, or null when none is set; all
        /// other items, and rows with no selected item, get a null allocation warehouse. Warehouse
        /// is always cleared.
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

            // Item availability is refreshed after the warehouse change but not awaited, so this
            // method returns before availability is updated.
            UpdateItemAvailByWarehouse().Forget();
        }

        /// <summary>
        /// Raised when Requirements have been updated after split was made. 
        /// </summary>        
        public void UpdateRequirementsAfterSplit(IList<DoorMeasurementItemModel> items)
        {
            UpdateRequirementAfterSplitRequested?.Invoke(this, items);
        }

        /// <summary>
        /// Splits Requirements by split Requirements selected by user.
        /// </summary>
        /// <param name="requirementsForSplit">Requirements that were selected by user.</param>
        /// <param name="allRequirements">All requirements. </param>
        public void SplitSaleOrderByRequirements(IList<DoorMeasurementItemViewModel> requirementsForSplit, IList<DoorMeasurementItemViewModel> allRequirements)
        {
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

        public async Task<bool> SplitSaleOrderByAvailabilityInternal()
        {
            // When the quick save fails, the method returns false and the draft JSON is neither
            // stored nor split.
            var splitEntityResult = await _saleOrderSplitManager.SplitSaleOrderByAvailability(this);

            if (!splitEntityResult.IsQuickSaveSuccessful)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(splitEntityResult.SplitOrderDraftJson))
            {
                SplitOrderDraftJson = splitEntityResult.SplitOrderDraftJson;
                SplitSaleOrder().Forget();

                // A non-empty draft starts SplitSaleOrder without awaiting it and then waits a
                // fixed three seconds before returning true; SplitSaleOrder clears
                // SplitOrderDraftJson only after the split manager finishes, so the draft may
                // still be set when this method returns.
                await Task.Delay(TimeSpan.FromSeconds(3));
            }

            return true;
        }

        public void RestoreOrderItemsAllocationInfo(IList<SaleOrderItemModel> originalSaleOrderItems)
        {
            if (ReferenceEquals(originalSaleOrderItems, null) || originalSaleOrderItems.Count == 0)
            {
                return;
            }

            // Items are matched by Index, not by reference, so the restore still applies after the
            // item view models have been rebuilt. Originals with no matching Index are skipped.
            foreach (var originalSaleOrderItem in originalSaleOrderItems)
            {
                var saleOrderItem = OrderItems.FirstOrDefault(x => x.Index == originalSaleOrderItem.Index);

                if (saleOrderItem is not null)
                {
                    saleOrderItem.Model.InStockReservationInfo = originalSaleOrderItem.InStockReservationInfo;
                    saleOrderItem.Model.TransferRequestReservationInfo = originalSaleOrderItem.TransferRequestReservationInfo;
                    saleOrderItem.Model.PurchaseOrderReservationInfo = originalSaleOrderItem.PurchaseOrderReservationInfo;
                    saleOrderItem.Model.ProductionLineRequestReservationInfo = originalSaleOrderItem.ProductionLineRequestReservationInfo;
                    saleOrderItem.Model.AddIntoExistingPurchaseOrder = originalSaleOrderItem.AddIntoExistingPurchaseOrder;
                }

                // Child items are also looked up in the flat OrderItems list by Index, so a child
                // is restored only if it appears there.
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
        /// The draft is cleared only after the split completes; if SplitSaleOrder throws,
        /// SplitOrderDraftJson keeps its value.
        /// </summary>
        private async Task SplitSaleOrder()
        {
            await _saleOrderSplitManager.SplitSaleOrder(this, SplitOrderDraftJson);

            SplitOrderDraftJson = null;
        }

        private bool CanSplitSaleOrder()
        {
            return _saleOrderSplitManager.CanSplitSaleOrder(this);
        }

        private bool CanSplitSaleOrderByAvailability()
        {
            return _saleOrderSplitManager.CanSplitSaleOrderByAvailability(this);
        }

        private bool CanSplitSaleOrderItemsByAvailability()
        {
            // Items can be split only when splitting by availability is enabled and editing is
            // allowed, either because linked pick orders still permit editing or because the order
            // is not limited to serviced items.
            return CanSplitItemsByAvailability
                    && (IsEditingEnabledWithLinkedPickOrders || !CanAddOnlyServicedItems);
        }

        private async Task MultiSplitSaleOrder()
        {
            // Unsaved changes are stored first. An unprocessed order is quick-saved and the split
            // is abandoned if that save fails; a processed order saves only its items, and that
            // result is not checked.
            if (IsChanged)
            {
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

            RunMultiSplitSaleOrder.Raise(this, new SplitSoInitEventArgs(new SplitSaleOrderComparisonInitModel
            {
                Id = Id,
                CustomerId = SelectedCustomer?.Id,
                ShipDate = ShipmentDate?.Date,
                SplitOrderDraftJson = SplitOrderDraftJson,
                SaleOrderStatus = SalesOrderStatus!.Value,
            }));
        }

        public DelegateCommand OpenSoTermsCommand => GetCommand(() => OpenSoTermsCommand, OpenSoTerms);

        public void OnCustomerChanged()
        {
            CustomerChanged.Raise(this, EventArgs.Empty);
        }

        #region Commands

        public AsyncDelegateCommand<LocationTagRowViewModel> OpenLocationTagCommand =>
            GetAsyncCommand<AsyncDelegateCommand<LocationTagRowViewModel>,LocationTagRowViewModel>(() => OpenLocationTagCommand, OpenLocationTag);

        public SimpleAsyncDelegateCommand AddLocationTagZoneCommand => GetAsyncCommand(() => AddLocationTagZoneCommand, AddLocationTagZone);

        public AsyncDelegateCommand<LocationTagRowViewModel> OpenLocationTagHistoryCommand =>
            GetAsyncCommand<AsyncDelegateCommand<LocationTagRowViewModel>,LocationTagRowViewModel>(() => OpenLocationTagHistoryCommand, t => _locationTagsController.OpenHistory(Id, BusinessObjectType.SalesOrder));

        /// <summary>
        /// The commands are assigned before loading, so the rows are already wired when they load.
        /// </summary>
        private async Task InitLocationTags()
        {
            LocationTags.OpenRowCommand = OpenLocationTagCommand;
            LocationTags.AddNewZoneCommand = AddLocationTagZoneCommand;
            LocationTags.OpenHistoryCommand = OpenLocationTagHistoryCommand;
            await _locationTagsController.Load(LocationTags, Id, BusinessObjectType.SalesOrder);
        }

        public SimpleAsyncDelegateCommand SetCorrespondingPaymentTermCommand => GetAsyncCommand(() => SetCorrespondingPaymentTermCommand, SetCorrespondingPaymentTerm);

        public DelegateCommand CollapseAllPaymentTermsOrdersCommand => GetCommand(() => CollapseAllPaymentTermsOrdersCommand,
            () =>
            {
                // Does nothing when there are no related payment term orders.
                RelatedPaymentTermOrders?.ForEach(x => x.IsExpanded = false);
            });

        #endregion Commands
    }
}
