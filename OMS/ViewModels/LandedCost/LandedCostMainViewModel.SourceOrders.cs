/*
 * Builds and maintains the source rows of a landed-cost screen: the bills, vendor credits, sale
 * orders and invoices whose amounts are allocated, all held in AddLandedCostFromItems.
 * RefreshSourcePartInternal gathers order ids, either from the current non-empty rows or from the
 * Input*Ids lists. It loads each kind through _landedCostService and turns the results into rows
 * with InitSourceOrders, one header row followed by its item rows. It then restores amounts the
 * user had already entered and passes the rows to AddNewSourceOrders, which places them ahead of
 * the empty placeholder rows. The Saved handlers of the add panels run this refresh before
 * updating their own lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.LandedCost;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Bill.LandedCost;
using OMS.Models.Shared.LandedCost;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.LandedCost.AddFromItem;

namespace OMS.ViewModels.LandedCost {
    public partial class LandedCostMainViewModel : BaseViewModel {
        /// <summary>
        /// Inserts the new rows just before the first empty placeholder row, or appends them when
        /// there are no placeholders. It then trims placeholders so the total stays near
        /// EmptyItemsCount. For example, with EmptyItemsCount 5 and five empty rows, adding 3
        /// orders gives 8 rows; 3 empty rows are removed, leaving 3 orders and 2 placeholders.
        /// Adding 7 orders removes all 5 placeholders and keeps 7 rows.
        /// </summary>
        private void AddNewSourceOrders(IEnumerable<LandedCostAddFromOrderItemViewModel> orders) {
            LandedCostAddFromOrderItemViewModel firstOrDefault =
                AddLandedCostFromItems.FirstOrDefault(x => x.IsEmptyItem);
            if (firstOrDefault != null) {
                AddLandedCostFromItems.InsertRange(orders, AddLandedCostFromItems.IndexOf(firstOrDefault));
            }
            else {
                AddLandedCostFromItems.AddRange(orders);
            }

            // Trimming is skipped when no placeholder existed, because the rows were appended
            // instead. Take never removes more empty rows than there are.
            if (AddLandedCostFromItems.Count > EmptyItemsCount && firstOrDefault != null) {
                List<LandedCostAddFromOrderItemViewModel> deleteCandidates =
                    AddLandedCostFromItems.Where(x => x.IsEmptyItem)
                        .Take(AddLandedCostFromItems.Count - EmptyItemsCount).ToList();
                AddLandedCostFromItems.RemoveRange(deleteCandidates);
            }

            // HasMemo is recomputed over every row, so it also drops back to false when no row has
            // a memo left.
            HasMemo = AddLandedCostFromItems.Any(x => !string.IsNullOrEmpty(x.Memo));
        }

        /// <summary>
        /// The refresh is awaited first, so the source rows are rebuilt from the server before the
        /// vendor credit list is initialised.
        /// </summary>
        private async void LandedCostAddVendorCreditDetailedPanelViewModel_Saved(object sender, EventArgs e) {
            await RefreshSourcePart();
            InitVendorCredits();
        }

        private async void LandedCostAddSaleDetailedPanelViewModel_Saved(object sender, EventArgs e) {
            await RefreshSourcePart();
            InitSaleOrders();
        }

        private async void LandedCostAddInvoiceDetailedPanelViewModel_Saved(object sender, EventArgs e) {
            await RefreshSourcePart();
            InitPurchaseOrderInvoices();
        }

        /// <summary>
        /// Besides the refresh, the bills picked in the panel are loaded and added as new source
        /// rows.
        /// </summary>
        private async void LandedCostAddBillDetailedPanelViewModel_Saved(object sender, EventArgs e) {
            await RefreshSourcePart();

            // The panel returns its selection through ViewParams under "OutputParameter". Entries
            // without an Id are dropped and repeated ids are collapsed, so nothing is loaded when
            // none remain.
            if (ViewParams.HasValue<IList<LandedCostBillOrderListItemDto>>("OutputParameter")) {
                var billIds = ViewParams.Get<IList<LandedCostBillOrderListItemDto>>("OutputParameter")
                    .Where(x => x.Id.HasValue).Select(x => x.Id.Value).Distinct().ToList();

                if (billIds.Count > 0) {
                    var bills = await _landedCostService.LoadLandedCostBillOrders(billIds).ShowLoading(Wait);
                    // A bill that is already shown as a header row is not duplicated, because
                    // InitSourceOrders skips it and only expands it.
                    AddNewSourceOrders(InitSourceOrders(bills));
                }
            }
        }


        /// <summary>
        /// Resets the source side completely, including the selected and checked rows and the
        /// applied amount.
        /// </summary>
        private void ClearSourcePart() {
            ClearLandedCostSourceOrders();
            HasMemo = false;
            AppliedToAllocateAmount = decimal.Zero;
            AppliedFromOrderItem = null;
            CheckedFromOrderItem = null;
            // Validation runs after the amount is zeroed, so its result reflects the cleared
            // state.
            ValidateAppliedToAllocateAmount();
            ColumnSelector.Refresh();
        }

        private async Task RefreshSourcePart() {
            await RefreshSourcePartInternal();
        }

        /// <summary>
        /// clearData discards the amounts the user entered. externalReload takes the ids from the
        /// Input*Ids lists instead of from the rows on screen.
        /// </summary>
        private async Task RefreshSourcePartInternal(bool clearData = false, bool externalReload = false) {
            // The current rows are captured before they are cleared further down, so their
            // AmountToAllocate values can be restored later.
            List<LandedCostAddFromOrderItemModel> models = AddLandedCostFromItems.Where(x => !x.IsEmptyItem)
                .Select(x => x.Model).ToList();

            List<long> billIds = new List<long>();
            List<long> vendorCreditIds = new List<long>();
            List<long> saleOrderIds = new List<long>();
            List<long> invoiceIds = new List<long>();

            // Only rows with an order id contribute, and each kind goes to its own list by
            // ObjectType. Item rows carry item ObjectTypes, so they add no ids here.
            if (!externalReload) {
                billIds = models.Where(x => x.ObjectType == BusinessObjectType.Bill && x.Order?.Id != null)
                    .Select(x => x.Order.Id.Value).ToList();
                vendorCreditIds = models
                    .Where(x => x.ObjectType == BusinessObjectType.VendorCredit && x.Order?.Id != null)
                    .Select(x => x.Order.Id.Value).ToList();
                saleOrderIds = models.Where(x => x.ObjectType == BusinessObjectType.SaleOrder && x.Order?.Id != null)
                    .Select(x => x.Order.Id.Value).ToList();
                invoiceIds = models.Where(x => x.ObjectType == BusinessObjectType.Invoice && x.Order?.Id != null)
                    .Select(x => x.Order.Id.Value).ToList();
            }
            else {
                // When every input list is null or empty, all four id lists stay empty and the
                // loads below still run with empty lists.
                if ((InputBillIds?.Count > 0) ||
                    (InputCreditIds?.Count > 0) ||
                    (InputSaleOrderIds?.Count > 0) ||
                    (InputInvoiceIds?.Count > 0)) {
                    if (InputBillIds?.Count > 0) {
                        billIds = InputBillIds.ToList();
                    }

                    if (InputCreditIds?.Count > 0) {
                        vendorCreditIds = InputCreditIds.ToList();
                    }

                    if (InputSaleOrderIds?.Count > 0) {
                        saleOrderIds = InputSaleOrderIds.ToList();
                    }

                    if (InputInvoiceIds?.Count > 0) {
                        invoiceIds = InputInvoiceIds.ToList();
                    }
                }
            }
            
            // The four loads run one after another while the wait indicator is shown.
            Wait(true);
            IList<LandedCostSourceOrderDto> billServerModels =
                await _landedCostService.LoadLandedCostBillOrders(billIds);
            IList<LandedCostSourceOrderDto> creditServerModels =
                await _landedCostService.LoadLandedCostVendorCreditOrders(vendorCreditIds);
            IList<LandedCostSourceOrderDto> saleOrderServerModels =
                await _landedCostService.LoadLandedCostSaleOrders(saleOrderIds);
            IList<LandedCostSourceOrderDto> invoiceOrderServerModels =
                await _landedCostService.LoadLandedCostInvoiceOrders(invoiceIds);
            Wait(false);

            // Old rows are cleared before the rebuild. The amounts survive only through the models
            // list captured above.
            ClearLandedCostSourceOrders();
            List<LandedCostAddFromOrderItemViewModel> orders = InitSourceOrders(billServerModels);
            orders.AddRange(InitSourceOrders(creditServerModels));
            orders.AddRange(InitSourceOrders(saleOrderServerModels));
            orders.AddRange(InitSourceOrders(invoiceOrderServerModels));
            
            // Each saved model is matched to its rebuilt row, and its AmountToAllocate is copied
            // back. Models with no matching row are dropped silently.
            if (!clearData) {
                //Aplly last set amounts
                foreach (LandedCostAddFromOrderItemModel model in models) {
                    // Header rows are matched by order id together with the order's business
                    // object type, so a bill and an invoice with the same id stay apart.
                    if (model.ObjectType == BusinessObjectType.Bill ||
                        model.ObjectType == BusinessObjectType.VendorCredit ||
                        model.ObjectType == BusinessObjectType.SaleOrder ||
                        model.ObjectType == BusinessObjectType.Invoice) {
                        LandedCostAddFromOrderItemViewModel fromOrderHeaderItem = orders.FirstOrDefault(x =>
                            x is LandedCostAddFromHeaderItemViewModel && x.Order?.Id == model.Order.Id &&
                            x.Order.BusinessObjectType == model.ObjectType);
                        if (fromOrderHeaderItem != null) {
                            fromOrderHeaderItem.AmountToAllocate = model.AmountToAllocate;
                        }
                    }
                    else {
                        // Item rows are matched by OrderItemId or OrderExpenseItemId, plus
                        // ObjectType. This relies on the split made in InitSourceOrders, where
                        // each item id is stored in exactly one of the two fields.
                        LandedCostAddFromOrderItemViewModel fromOrderItem = orders.FirstOrDefault(x =>
                            (model.OrderItemId != null && x.Model.OrderItemId == model.OrderItemId &&
                             x.Model.ObjectType == model.ObjectType) ||
                            (model.OrderExpenseItemId != null && x.Model.OrderExpenseItemId == model.OrderExpenseItemId &&
                             x.Model.ObjectType == model.ObjectType));
                        if (fromOrderItem != null) {
                            fromOrderItem.AmountToAllocate = model.AmountToAllocate;
                        }
                    }
                }
            }

            AddNewSourceOrders(orders);
        }

        /// <summary>
        /// Returns header rows and item rows in one flat list, with orders and their items each
        /// sorted by Id. Every header is directly followed by its own items.
        /// </summary>
        private List<LandedCostAddFromOrderItemViewModel> InitSourceOrders(IList<LandedCostSourceOrderDto> orders) {
            List<LandedCostAddFromOrderItemViewModel> models = new List<LandedCostAddFromOrderItemViewModel>();
            foreach (LandedCostSourceOrderDto order in orders.OrderBy(x => x.Id).ToList()) {
                // A null item list is replaced with an empty one, so the item loop below can run
                // and the header still gets created.
                if (order.OrderItems == null) {
                    order.OrderItems = new List<LandedCostSourceOrderItemDto>();
                }

                // An order already present in AddLandedCostFromItems is not rebuilt; its existing
                // header is expanded instead.
                LandedCostAddFromHeaderItemViewModel sourceModelItem =
                    AddLandedCostFromItems.FirstOrDefault(x =>
                        x is LandedCostAddFromHeaderItemViewModel && x.Order?.Id == order.Id &&
                        x.Order?.BusinessObjectType == order.OrderType) as LandedCostAddFromHeaderItemViewModel;
                if (sourceModelItem != null) {
                    sourceModelItem.IsItemsHidden = false;
                    continue;
                }

                sourceModelItem = DependencyLocatorBase.DependencyContainer.Resolve<LandedCostAddFromHeaderItemViewModel>();
                sourceModelItem.ParentViewModel = this;
                sourceModelItem.Model = new LandedCostAddFromOrderItemModel {
                    Order = new NameDto { Id = order.Id, Name = order.Number, BusinessObjectType = order.OrderType },
                    ObjectType = order.OrderType,
                    Memo = order.Memo,
                    VendorName = order.VendorName,
                    CustomerName = order.CustomerName,
                    Amount = order.Total,
                    UnallocatedAmount = order.UnallocatedAmount,
                    AllocatedAmount = order.AllocatedAmount,
                    Items = new List<LandedCostAddFromOrderItemModel>()
                };
                // Initialize is started but not awaited, so the row is added before its
                // initialisation finishes.
                sourceModelItem.Initialize().Forget();
                models.Add(sourceModelItem);

                foreach (LandedCostSourceOrderItemDto orderItem in order.OrderItems.OrderBy(x => x.Id).ToList()) {
                    LandedCostAddFromOrderItemViewModel orderModelItem 
                        = DependencyLocatorBase.DependencyContainer.Resolve<LandedCostAddFromOrderItemViewModel>();
                    orderModelItem.ParentViewModel = this;
                    orderModelItem.HeaderItem = sourceModelItem;
                    orderModelItem.Model = new LandedCostAddFromOrderItemModel {
                        Order = new NameDto { Id = order.Id, Name = order.Number, BusinessObjectType = order.OrderType },
                        ObjectType = orderItem.ObjectType,
                        ItemName = orderItem.Name,
                        ItemGroupName = orderItem.GroupName,
                        ItemDescription = orderItem.Description,
                        Amount = orderItem.Amount,
                        ItemId = orderItem.ItemId,
                        Memo = orderItem.Memo,
                        UnallocatedAmount = orderItem.UnallocatedAmount,
                        AllocatedAmount = orderItem.AllocatedAmount,
                    };
                    
                    // Ids of BillItem and SaleOrderItem rows go to OrderItemId, and every other
                    // item type goes to OrderExpenseItemId.
                    if (orderItem.ObjectType == BusinessObjectType.BillItem ||
                        orderItem.ObjectType == BusinessObjectType.SaleOrderItem) {
                        orderModelItem.Model.OrderItemId = orderItem.Id;
                    }
                    else {
                        orderModelItem.Model.OrderExpenseItemId = orderItem.Id;
                    }

                    orderModelItem.Initialize().Forget();
                    // An item can take an allocation only while its order header has nothing
                    // allocated and the item still has an unallocated amount. For example, header
                    // allocated 0 and item unallocated 40 gives true; header allocated 100 gives
                    // false.
                    orderModelItem.CanAllocateAmount =
                        sourceModelItem.Model.AllocatedAmount == decimal.Zero &&
                        orderModelItem.UnallocatedAmount != decimal.Zero;
                    sourceModelItem.OrderItems.Add(orderModelItem);
                    models.Add(orderModelItem);
                }

                // The header can take an allocation only if it has an unallocated amount and none
                // of its items has an allocation.
                sourceModelItem.CanAllocateAmount =
                    sourceModelItem.Model.UnallocatedAmount != decimal.Zero &&
                    sourceModelItem.OrderItems.All(x => x.Model.AllocatedAmount == decimal.Zero);
                // Newly built orders start collapsed; ExpandAllSourceOrders or the duplicate check
                // above can expand them.
                sourceModelItem.IsItemsHidden = true;
            }

            return models;
        }

        private void ExpandAllSourceOrders() {
            if (AddLandedCostFromItems == null || AddLandedCostFromItems.Count == 0) {
                return;
            }

            // Placeholder rows are skipped, and only header rows have items to show.
            foreach (LandedCostAddFromOrderItemViewModel model in AddLandedCostFromItems.Where(x => !x.IsEmptyItem).ToList()) {
                if (model is LandedCostAddFromHeaderItemViewModel bodyItem) {
                    bodyItem.IsItemsHidden = false;
                }
            }
        } 

        /// <summary>
        /// Opens the order behind the currently applied source row, using its business object type
        /// and id.
        /// </summary>
        private void OpenSourceOrder() {
            if (AppliedFromOrderItem?.Order == null) {
                return;
            }
            
            _transactionNavigationHelper.OpenTransaction(AppliedFromOrderItem.Order.BusinessObjectType, AppliedFromOrderItem.Order.Id);
        }

        private void OpenItem() {
            // Opens the item of the selected target row; does nothing when the row has no item.
            if (SelectedLandedCostOrderItem?.Model?.ItemId == null) {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Item, SelectedLandedCostOrderItem.Model.ItemId);
        }
    }
}
