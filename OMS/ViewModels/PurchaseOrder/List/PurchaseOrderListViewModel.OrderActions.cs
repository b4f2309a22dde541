/*
 * Command handlers for the purchase order list: most actions gather the checked rows, with some
 * falling back to the focused row when none is checked, then run checks in a fixed order and show
 * the first failure in a message dialog. When the checks pass, the action writes "Id" and
 * "InputParameter" into ViewParams before calling a navigation method, so the opened view can read
 * them. The Can* methods gate commands on UseBuckets, SelectedBucket, SelectedStatus and
 * SelectedTab. The search methods fill paged lookup collections, and the change callbacks reload
 * the list without awaiting.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Base;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.ContainerLoadOrder.Params;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.Filter.Bill;
using OMS.Models.Shared.Filter.Invoice;
using OMS.Models.Shared.Filter.PurchaseOrder;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Navigation;
using OMS.Quoting;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Remote.Services.Orders.ItemShipping;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.PurchaseOrder.QuickView;
using OMS.ViewModels.Vendor;
using DevExpress.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Windows;
using OMS.Reports;
using OMS.Shared.Common.Enums.Vendor;
using Environment = System.Environment;

namespace OMS.ViewModels.PurchaseOrder.List
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class PurchaseOrderListViewModel : ListViewModel<PurchaseOrderListItemModel,
        PurchaseOrderFilter, PurchaseOrderListItemViewModel>, IListViewModelWithStatuses
    {
        #region Commands Implementation

        /// <summary>
        /// Checks run in this order: one shared warehouse id, no order with direct item receipts,
        /// one shared warehouse name, and all orders in the NotReceived bucket. With nothing
        /// checked and no focused row, every check passes and the container load tracking edit view
        /// opens without ViewParams being set here.
        /// </summary>
        private async Task CreateCltOrder()
        {
            #region Validation
            
            List<PurchaseOrderListItemViewModel> selectedOrders = Items.Where(x => x.Selected).ToList();

            // The focused row is used only when no row is checked, so a checked set always takes
            // precedence.
            if (selectedOrders.Count == 0 && SelectedModel != null)
            {
                selectedOrders.Add(SelectedModel);
            }

            // Every order is compared with the first selected order's warehouse, so all of them
            // must share one warehouse. An empty list passes.
            if (!selectedOrders.All(x => x.WarehouseId == selectedOrders.FirstOrDefault()?.WarehouseId))
            {
                _messageDialog.Show(Dictionary.m_cannotCreateSLTWarehousesCannotBeDifferent);
                return;
            }

            // Rows without an Id are dropped, and the receipt service is queried only when at
            // least one Id remains.
            List<long> purchaseOrderIds = selectedOrders.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();

            if (purchaseOrderIds.Any())
            {
                var purchaseOrderTermCounters = await _itemReceiptService.GetItemReceiptItemCounter(purchaseOrderIds);

                // A single order with a positive DirectlyItemReceiptCount blocks the whole
                // selection.
                if (purchaseOrderTermCounters.Any(x => x.DirectlyItemReceiptCount > 0))
                {
                    _messageDialog.Show(Dictionary.m_stlOrderCouldNotCreatedForPO);
                    return;
                }
            }

            // The null-forgiving first element is safe to dereference here because All never calls
            // its predicate on an empty list.
            if (!selectedOrders.All(x => x.WarehouseName == selectedOrders.FirstOrDefault()!.WarehouseName))
            {
                _messageDialog.Show(Dictionary.m_cannotCreateSLTWithDifferentStores);
                return;
            }

            // Any bucket other than NotReceived rejects the batch, for example one Received order
            // among three NotReceived ones.
            if(selectedOrders.Any(x => x.Bucket != PurchaseOrderBucket.NotReceived))
            {
                _messageDialog.Show(Dictionary._mCanCreateCltOrderOnlyInNotReceivedStatus);
                return;
            }

            #endregion

            // Id is cleared and the purchase order ids travel inside InputParameter.
            if (selectedOrders.Any())
            {
                var poIds = selectedOrders.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();

                InitContainerLoadTrackingParamModel model = new InitContainerLoadTrackingParamModel
                {
                    PurchaseOrderIds = poIds
                };

                ViewParams["Id"] = null;
                ViewParams["InputParameter"] = model;
            }

            // Navigation runs whenever validation passes, even if the block above set nothing.
            _navigationExplorer.ShowContainerLoadTrackingEdit();
        }

        /// <summary>
        /// Uses GetSelectedItems instead of the checked-or-focused fallback, then rejects an empty
        /// selection, any order whose NonServiceItemsCount is zero, and mixed vendors before
        /// opening the receipt dialog in Return mode.
        /// </summary>
        private async Task ReturnItems()
        {
            var selectedOrders = GetSelectedItems();

            if (selectedOrders.Count == 0)
            {
                _messageDialog.Show(Dictionary.m_atleastOnePOMustBeSelected);
            }
            else if (selectedOrders.Any(x => x.NonServiceItemsCount == 0))
            {
                _messageDialog.Show(Dictionary.m_cannotReturnServicePO);
            }
            else
            {
                // Every vendor is compared with the first row's vendor, for example vendors 5, 5,
                // 7 fail because 7 differs from 5.
                long vendorId = selectedOrders.First().VendorId;

                if (selectedOrders.Select(x => x.VendorId).Any(x => x != vendorId))
                {
                    _messageDialog.Show(Dictionary.m_createInvoiceVendorErrorMessage);
                }
                else
                {
                    var poIds = selectedOrders.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
                    var model = new ItemReceiptParamModel { PurchaseOrderIds = poIds, ItemReceiptType = ItemReceiptType.Return };
                    ViewParams["Id"] = null;
                    ViewParams["InputParameter"] = model;

                    _navigationExplorer.ShowItemReceiptDialog();

                    // The list is reloaded after the dialog call so receipt changes show up in the
                    // rows.
                    await RefreshData();
                }
            }
        }

        /// <summary>
        /// Without buckets the command is never enabled; with buckets it is allowed only in
        /// NotReceived, PartiallyReceived or Invoiced.
        /// </summary>
        private bool CanReturnItems()
        {
            if (!UseBuckets) return false;

            return SelectedBucket is PurchaseOrderBucket.NotReceived or PurchaseOrderBucket.PartiallyReceived or
                PurchaseOrderBucket.Invoiced;
        }

        /// <summary>
        /// The checked rows with an Id become the transaction list, and the vendor comes from the
        /// first checked row, or stays null when none is checked.
        /// </summary>
        private void PayBills()
        {
            var viewModel = new BillBulkPaymentInputModel
            {
                TransactionIds = Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id!.Value).ToList()
            };

            viewModel.VendorId = Items.FirstOrDefault(x => x.Selected)?.VendorId;

            ViewParams["InputParameter"] = viewModel;
            _navigationExplorer.ShowBillBulkPayments();
        }

        /// <summary>
        /// Grouping by vendor allows zero or one vendor, for example vendors 3, 3 give one group
        /// and pass, while 3, 4 give two groups and disable the command.
        /// </summary>
        private bool CanPayBills()
        {
            var selectedItems = Items.Where(x => x.Selected).ToList();

            return selectedItems.GroupBy(x => x.VendorId).Count() <= 1;
        }

        /// <summary>
        /// Only shows a message dialog and does nothing else.
        /// </summary>
        private void PrintPO()
        {
            _messageDialog.Show(Dictionary.m_willBeImplementedSoon);
        }

        /// <summary>
        /// Every selected order must have Received status. Several orders are updated in one
        /// service call, while a single order opens the shipping view instead.
        /// </summary>
        private async Task Ship()
        {
            #region 1.0 Validation

            var selectedItems = Items.Where(x => x.Selected).ToList();

            if (!selectedItems.Any())
            {
                if (SelectedModel != null)
                {
                    selectedItems.Add(SelectedModel);
                }
                else
                {
                    _messageDialog.Show(Dictionary.m_atleastOnePOMustBeSelected);
                    return;
                }
            }

            if (selectedItems.Any(x => x.Status != PurchaseOrderStatus.Received))
            {
                _messageDialog.Show(Dictionary.m_canShipPOOnlyInReceivedStates);
                return;
            }

            #endregion

            if (selectedItems.Count > 1)
            {
                var purchaseOrderIds = selectedItems.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();

                if (purchaseOrderIds.Any())

                {
                    // The summary update is stamped with the local time, and any business
                    // exceptions are shown joined by CRLF, one per line.
                    var response = await _itemArrivalService.UpdateSummaryInfo(purchaseOrderIds, DateTime.Now);

                    if (response.BusinessExceptions.Any())
                    {
                        _messageDialog.Show(string.Join("\r\n",
                            response.BusinessExceptions.Select(x => x.ExceptionMessage)));

                        return;
                    }
                }
            }
            else if (selectedItems.Count == 1)
            {
                // With one order the shipping view gets its nullable Id; an order without an Id
                // leads to no action.
                var purchaseOrderId = selectedItems.First().Id;

                if (purchaseOrderId.HasValue)
                {
                    ViewParams["Id"] = null;
                    ViewParams["InputParameter"] = purchaseOrderId;
                    _navigationExplorer.ShowItemShippingOrder();
                }
            }
        }

        /// <summary>
        /// Without buckets only the Received tab allows shipping; with buckets both the bucket and
        /// the status must be Received.
        /// </summary>
        private bool CanShip()
        {
            if (!UseBuckets)
            {
                return SelectedTab == PurchaseOrderListTab.Received;
            }

            return SelectedBucket is PurchaseOrderBucket.Received && SelectedStatus == PurchaseOrderStatus.Received;
        }

        /// <summary>
        /// A Skip of zero starts a new search and replaces the collection with a new instance,
        /// while later pages are appended. The result is true only when this page returned at least
        /// one vendor.
        /// </summary>
        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            var models = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));

            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(models);
            }
            else
            {
                Vendors.AddRange(models);
            }

            return models.Any();
        }

        /// <summary>
        /// Same paging rule as the vendor search: Skip zero replaces PoNumbers, other pages append,
        /// and the result is true only when this page had matches.
        /// </summary>
        private async Task<bool> SearchPONumberByName(SearchFilterModel filter)
        {
            var filteredData =
                await _purchaseOrderService.SearchPurchaseOrdersByName(filter.GetNameFilter());

            if (filter.Skip == 0)
            {
                PoNumbers = new ObservableRangeCollection<NameDto>(filteredData);
            }
            else
            {
                PoNumbers.AddRange(filteredData);
            }

            return filteredData.Any();
        }

        /// <summary>
        /// Both overloads ignore their argument and start a data and a counter refresh without
        /// awaiting, so the two refreshes may overlap and the handler returns before either
        /// finishes.
        /// </summary>
        private void UpdatePurchaseOrder(long? id)
        {
            RefreshData().Forget();
            RefreshCounters().Forget();
        }

        private void UpdatePurchaseOrder(IList<long> ids)
        {
            RefreshData().Forget();
            RefreshCounters().Forget();
        }

        /// <summary>
        /// Runs the override for the given row directly, without the selection and OnHold checks
        /// done in Override, and without awaiting it.
        /// </summary>
        private void CustomerAccountVerification(PurchaseOrderListItemViewModel purchaseOrderNotDraftListItemViewModel)
        {
            OverrideInternal(purchaseOrderNotDraftListItemViewModel).Forget();
        }

        private void ShowQuickView()
        {
            // The purchase order quick view is shown for the focused row and the customer quick
            // view is hidden, so that only one detail panel is visible at a time.
            if (SelectedModel?.Id == null) return;

            PurchaseOrderQuickViewDetailedPanel.Show(SelectedModel.Id);
            if (ParentViewModel?.CustomerQuickViewDetailedPanel != null)
                ParentViewModel.CustomerQuickViewDetailedPanel.IsVisiblePanel = false;
        }

        /// <summary>
        /// The mirror of ShowQuickView: it shows the customer panel for the model's Id and hides
        /// the purchase order panel, and it returns early when the parent, the model or its Id is
        /// null.
        /// </summary>
        private void ShowCustomerQuickView(INameModel model)
        {
            if (ParentViewModel is null || model is null || model.Id is null) return;

            ParentViewModel.CustomerQuickViewDetailedPanel.Show(model.Id.Value);
            PurchaseOrderQuickViewDetailedPanel.IsVisiblePanel = false;
        }

        /// <summary>
        /// Falls back to the focused row, requires every order to be OnHold, and then allows
        /// exactly one order. Two OnHold orders therefore fail on the count check, not the status
        /// check.
        /// </summary>
        private async Task Override()
        {
            #region 1.0 Validation

            var selectedMoveOperations = Items.Where(x => x.Selected).ToList();

            if (!selectedMoveOperations.Any())
            {
                if (SelectedModel != null)
                {
                    selectedMoveOperations.Add(SelectedModel);
                }
                else
                {
                    _messageDialog.Show(Dictionary.m_atleastOnePOMustBeSelected);
                    return;
                }
            }

            if (selectedMoveOperations.Any(x => x.Status != PurchaseOrderStatus.OnHold))
            {
                _messageDialog.Show(Dictionary.m_canOverridePOonlyInOnHold);
                return;
            }

            if (selectedMoveOperations.Count > 1)
            {
                _messageDialog.Show(Dictionary.m_OnlyOnePoMustBeSelected);
                return;
            }

            #endregion

            PurchaseOrderListItemViewModel selectedItem = selectedMoveOperations[0];
            await OverrideInternal(selectedItem);
        }

        /// <summary>
        /// Without buckets only the Received tab is allowed; with buckets the Received bucket
        /// combined with OnHold status is required.
        /// </summary>
        private bool CanOverride()
        {
            if (!UseBuckets)
            {
                return SelectedTab == PurchaseOrderListTab.Received;
            }

            return SelectedBucket is PurchaseOrderBucket.Received &&
                   SelectedStatus == PurchaseOrderStatus.OnHold;
        }

        /// <summary>
        /// A null or empty string from the service counts as success, and then data and counters
        /// are refreshed one after the other. Any other string is shown to the user as the error
        /// text.
        /// </summary>
        private async Task OverrideInternal(PurchaseOrderListItemViewModel selectedItem)
        {
            string? num = await _purchaseOrderService.PurchaseOrderOverride(selectedItem.Id).Execute();

            if (string.IsNullOrEmpty(num))
            {
                await RefreshData();
                await RefreshCounters();
            }
            else
            {
                _messageDialog.Show(num);
            }
        }

        /// <summary>
        /// Rejects OnHold or ShippedInFull orders before the count check, then passes the single
        /// order's Id to the same shipping view that Ship opens for one order.
        /// </summary>
        private void PartialShip()
        {
            #region 1.0 Validation

            var selectedMoveOperations = Items.Where(x => x.Selected).ToList();

            if (!selectedMoveOperations.Any())
            {
                if (SelectedModel != null)
                {
                    selectedMoveOperations.Add(SelectedModel);
                }
                else
                {
                    _messageDialog.Show(Dictionary.m_atleastOnePOMustBeSelected);
                    return;
                }
            }

            if (selectedMoveOperations.Any(x =>
                    x.Status is PurchaseOrderStatus.OnHold or PurchaseOrderStatus.ShippedInFull))
            {
                _messageDialog.Show(Dictionary.m_cannotPOinOnHoldorShipped);
                return;
            }

            if (selectedMoveOperations.Count > 1)
            {
                _messageDialog.Show(Dictionary.m_OnlyOnePoMustBeSelected);
                return;
            }

            #endregion

            PurchaseOrderListItemViewModel selectedItem = selectedMoveOperations.First();

            ViewParams["Id"] = null;
            ViewParams["InputParameter"] = selectedItem.Id;

            _navigationExplorer.ShowItemShippingOrder();
        }

        /// <summary>
        /// Requires at least two checked rows with no focused-row fallback. Consignment and drop
        /// ship rows must not be mixed, and vendor, warehouse and, in the New bucket, the linked
        /// sale orders must match.
        /// </summary>
        private void MergePO()
        {
            #region VALIDATION

            var selectedMoveOperations = Items.Where(x => x.Selected).ToList();

            if (selectedMoveOperations.Count < 2)
            {
                _messageDialog.Show(Dictionary.m_atleastTwoPurchaseOrdersMustBeSelected);
                return;
            }

            if (selectedMoveOperations.Any(x => x.Consignment))
            {
                if (selectedMoveOperations.Any(x => !x.Consignment))
                {
                    _messageDialog.Show(Dictionary.m_differentConsignmentPurchaseOrders, MessageType.Warning,
                        MessageBoxButton.OK, null);
                    return;
                }
            }

            if (selectedMoveOperations.Any(x => x.IsDropShip))
            {
                if (selectedMoveOperations.Any(x => !x.IsDropShip))
                {
                    _messageDialog.Show(Dictionary.m_differentDropShipPurchaseOrder, MessageType.Warning,
                        MessageBoxButton.OK, null);
                    return;
                }
            }

            // The first non-zero vendor is the reference, so a row with vendor 0 fails against it,
            // for example 0 and 8 give reference 8 and 0 differs. If every vendor is 0 the
            // reference is null and each row differs, so the merge is rejected.
            long? vendorId = selectedMoveOperations.FirstOrDefault(x => x.VendorId != 0)?.VendorId;

            if (selectedMoveOperations.Any(x => x.VendorId != vendorId))
            {
                _messageDialog.Show(Dictionary.m_mergePOVendorErrorMessage);
                return;
            }

            // Rows without a warehouse are skipped on both sides, for example null, 4, 4 passes
            // and 4, 6 fails. The fallback of 0 is only used when all warehouses are null, and
            // then nothing is compared.
            long? warehouseId = selectedMoveOperations.FirstOrDefault(x => x.WarehouseId != null)?.WarehouseId ?? 0;

            if (selectedMoveOperations.Where(x => x.WarehouseId != null).Any(x => x.WarehouseId != warehouseId))
            {
                _messageDialog.Show(Dictionary.m_mergePOStoreErrorMessage);
                return;
            }

            // In the New bucket, when any row is drop ship, every row must match the first
            // selected row in its first sale order link Id and in its number of sale order links.
            // For example, a first row linked to order 10 and another linked to 10 and 11 fail
            // because the counts are 1 and 2.
            if (SelectedBucket != null)
            {
                if (SelectedBucket.Value == PurchaseOrderBucket.New)
                {
                    if (selectedMoveOperations.Count(x => x.IsDropShip) > 0 && selectedMoveOperations.Count > 1)
                    {
                        PurchaseOrderListItemViewModel? firstDropship = selectedMoveOperations.FirstOrDefault();

                        if (firstDropship is not null)
                        {
                            List<NameModel> orderLinkedDocuments = firstDropship.LinkedDocuments
                                .Where(x => x.BusinessObjectType == BusinessObjectType.SaleOrder).ToList();

                            if (selectedMoveOperations.Any(x =>
                                    x.LinkedDocuments.FirstOrDefault(c => c.BusinessObjectType ==
                                                                          BusinessObjectType.SaleOrder)?.Id !=
                                    orderLinkedDocuments.FirstOrDefault()?.Id ||
                                    x.LinkedDocuments.Count(c =>
                                        c.BusinessObjectType == BusinessObjectType.SaleOrder) !=
                                    orderLinkedDocuments.Count))
                            {
                                _messageDialog.Show(Dictionary.m_mergeDropshipPOSOErrorMessage);
                                return;
                            }
                        }
                    }
                }
            }

            #endregion

            // InputParameter carries the ids of rows that have one, and any row without an Id is
            // silently left out.
            if (selectedMoveOperations.Count > 1)
            {
                ViewParams["InputParameter"] = selectedMoveOperations.Where(x => x.Id.HasValue)
                    .Select(x => x.Id!.Value)
                    .ToList();
            }
            else
            {
                ViewParams["InputParameter"] =
                    selectedMoveOperations.Select(x => x.Id).FirstOrDefault();
            }

            // Id holds the reference vendor found above rather than an order Id.
            ViewParams["Id"] = vendorId;

            _navigationExplorer.ShowPurchaseOrder();
        }

        /// <summary>
        /// Without buckets only the DropShip tab allows merging. With buckets, New, NotReceived,
        /// Credit and Processing are allowed, as is Received with Received status, and having no
        /// bucket selected.
        /// </summary>
        private bool CanMergePO()
        {
            if (!UseBuckets)
            {
                return SelectedTab == PurchaseOrderListTab.DropShip;
            }

            return SelectedBucket is PurchaseOrderBucket.New or PurchaseOrderBucket.NotReceived ||
                   (SelectedBucket is PurchaseOrderBucket.Received &&
                    SelectedStatus == PurchaseOrderStatus.Received) ||
                   SelectedBucket is PurchaseOrderBucket.Credit or PurchaseOrderBucket.Processing ||
                   SelectedBucket is null;
        }

        /// <summary>
        /// Both callbacks ignore their argument and reload only the rows, without awaiting and
        /// without refreshing the counters.
        /// </summary>
        private void DeletePurchaseOrder(long? purchaseOrderId)
        {
            RefreshData().Forget();
        }

        private void SaveDraftPurchaseOrder(PurchaseOrderModel model)
        {
            RefreshData().Forget();
        }

        #endregion
    }
}
