/*
 * Rebuilds the landed-cost target grid. RefreshTargetPartInternal snapshots the models of the
 * current non-empty rows and clears the grid. It then reloads each source kind by id through its
 * service and hands each batch to an Init* method, which looks up selling items, maps the rows and
 * appends them. Unless clearData is set, the user's percent, landed cost, duty and tariff values
 * are then copied back onto matching reloaded rows. Wait(true) and Wait(false) bracket the whole
 * refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.ViewModels;
using OMS.Domain.Models.LandedCost;
using OMS.Models.Shared.Bill;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.ProductionRequest;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.ShipOrder;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.LandedCost.AddToItem;
using OMS.ViewModels.Core.Base;

namespace OMS.ViewModels.LandedCost
{
    public partial class LandedCostMainViewModel : BaseViewModel
    {
        #region INTERNAL_LOGIC

        /// <summary>
        /// With externalReload true, no ids are taken from the snapshot, so every service load
        /// below receives an empty id list; InitItems runs instead when _inputModel is set. With
        /// clearData true, reloaded rows keep their freshly mapped values instead of the
        /// snapshot's.
        /// </summary>
        private async Task RefreshTargetPartInternal(bool clearData = false, bool externalReload = false)
        {
            Wait(state: true);

            // Loaded once and passed to every Init* call below.
            var settings = await _companySettingsProvider.Get();

            // Must be taken before ClearLandedCostItems. The snapshot is the only source of both
            // the ids to reload and the values restored afterwards. Empty placeholder rows are
            // excluded.
            var models = LandedCostOrderItems.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList();

            ClearLandedCostItems();

            // The lists start empty so the externalReload path still passes valid, empty lists to
            // the loads below.
            var purchaseOrderItemIds = new List<long>();
            var billItemIds = new List<long>();
            var shipOrderItemIds = new List<long>();
            var productionRequestIds = new List<long>();
            var saleOrderItemIds = new List<long>();
            var invoiceItemIds = new List<long>();
            var workOrderIds = new List<long>();

            if (!externalReload)
            {
                // Each list keeps one BusinessObjectType, skips rows without an OrderItemId and
                // removes duplicates. For example, purchase order item rows with ids 7, 7 and 9
                // give [7, 9]. Rows without an id are not reloaded.
                purchaseOrderItemIds = models.Where(x => x.OrderItemType == BusinessObjectType.PurchaseOrderItem && x.OrderItemId.HasValue)
                    .Select(x => x.OrderItemId.Value).Distinct().ToList();

                billItemIds = models.Where(x => x.OrderItemType == BusinessObjectType.BillItem && x.OrderItemId.HasValue)
                    .Select(x => x.OrderItemId.Value).Distinct().ToList();

                shipOrderItemIds = models.Where(x => x.OrderItemType == BusinessObjectType.ShipOrderItem && x.OrderItemId.HasValue)
                    .Select(x => x.OrderItemId.Value).Distinct().ToList();

                productionRequestIds = models.Where(x => x.OrderItemType == BusinessObjectType.ProductionRequest && x.OrderItemId.HasValue)
                    .Select(x => x.OrderItemId.Value).Distinct().ToList();

                saleOrderItemIds = models.Where(x => x.OrderItemType == BusinessObjectType.SaleOrderItem && x.OrderItemId.HasValue)
                    .Select(x => x.OrderItemId.Value).Distinct().ToList();

                invoiceItemIds = models.Where(x => x.OrderItemType == BusinessObjectType.InvoiceItem && x.OrderItemId.HasValue)
                    .Select(x => x.OrderItemId.Value).Distinct().ToList();

                workOrderIds = models.Where(x => x.OrderItemType == BusinessObjectType.WorkOrder && x.OrderItemId.HasValue)
                    .Select(x => x.OrderItemId.Value).Distinct().ToList();
            }
            else
            {
                // Only the externalReload path reaches this, and only when an input model exists.
                if (_inputModel is not null)
                {
                    await InitItems();
                }
            }

            // Derived from CanApplyToNonInventoryAndServiceItems and passed only to the bill item
            // load.
            var targetItemTypes = _landedCostManager.GetVendorFlowTargetItemTypes(CanApplyToNonInventoryAndServiceItems);

            // Each load and Init pair is awaited before the next starts. Rows are therefore
            // appended in this fixed order: purchase order, bill, ship order, production request,
            // sale order, invoice, work order.
            var purchaseOrderItems = await _purchaseOrderItemService.LoadByIds(purchaseOrderItemIds);

            await InitPurchaseItems(purchaseOrderItems.ToList(), settings);

            var billItems = await _billService.LoadItemsByIds(billItemIds, targetItemTypes, true);

            await InitBillItems(billItems.ToList(), settings);

            var shipOrderItems = await _shipOrderItemService.LoadByIds(shipOrderItemIds);

            await InitShipOrderItems(shipOrderItems.ToList(), settings);

            var productionRequests = await _productionRequestService.LoadByIds(productionRequestIds);

            await InitProductionRequests(productionRequests.ToList(), settings);

            var saleOrderItems = await _saleOrderItemService.LoadByIds(saleOrderItemIds);

            await InitSaleOrderItems(saleOrderItems.ToList(), settings);

            var invoiceItems = await _invoiceItemService.LoadByIds(invoiceItemIds);

            await InitInvoiceItems(invoiceItems.ToList(), settings);

            // Work orders come from LoadListItemsByIds and are passed on without ToList.
            var workOrders = await _workOrderService.LoadListItemsByIds(workOrderIds);

            await InitWorkOrders(workOrders, settings);

            // Restores the user's values by matching each snapshot model to a reloaded row on
            // OrderItemType and OrderItemId. When no reloaded row matches, that model's values are
            // dropped.
            if (!clearData)
            {
                foreach (var model in models)
                {
                    // Only the first matching header row is updated. The header, duty and tariff
                    // checks are independent, so one model can update one row of each kind.
                    if (LandedCostOrderItems.FirstOrDefault(x => x is LandedCostAddToOrderHeaderItemViewModel && x.Model.OrderItemType == model.OrderItemType && x.Model.OrderItemId == model.OrderItemId) is LandedCostAddToOrderHeaderItemViewModel headerVm)
                    {
                        headerVm.Percent = model.Percent;
                        headerVm.LandedCost = model.LandedCost;
                    }

                    if (LandedCostOrderItems.FirstOrDefault(x => x is LandedCostAddToOrderDutyItemViewModel && x.Model.OrderItemType == model.OrderItemType && x.Model.OrderItemId == model.OrderItemId) is LandedCostAddToOrderDutyItemViewModel dutyVm)
                    {
                        // The duty row gets its duty value first, then percent and landed cost as
                        // for a header row.
                        dutyVm.SetDuty(model.Duty);
                        dutyVm.Percent = model.Percent;
                        dutyVm.LandedCost = model.LandedCost;
                    }

                    if (LandedCostOrderItems.FirstOrDefault(x => x is LandedCostAddToOrderTariffItemViewModel && x.Model.OrderItemType == model.OrderItemType && x.Model.OrderItemId == model.OrderItemId) is LandedCostAddToOrderTariffItemViewModel tariffVm)
                    {
                        // Same as the duty row, using the tariff value.
                        tariffVm.SetTariff(model.Tariff);
                        tariffVm.Percent = model.Percent;
                        tariffVm.LandedCost = model.LandedCost;
                    }
                }
            }

            // Runs again because each Init* validation happened before the restored values were
            // applied.
            ValidateAppliedToAllocateAmount();

            // True when at least one row carries a discount rate.
            HasDiscountRate = LandedCostOrderItems.Any(x => x.DiscountRate.HasValue);

            ColumnSelectorForItems?.Refresh();

            Wait(state: false);
        }

        /// <summary>
        /// Collects the distinct ItemIds of the bill rows and loads their selling items in one
        /// call. Each row is mapped against that lookup and the batch is appended with the company
        /// settings. Validation and command states are refreshed after every batch, and the method
        /// always returns true. An empty input still makes the selling-item call, with an empty id
        /// list.
        /// </summary>
        private async Task<bool> InitBillItems(IList<BillItemListItemDto> addedItems, CompanySettingsDto settings)
        {
            // For example, rows with ItemId 3, 3 and null give [3].
            var ids = addedItems.Where(x => x.ItemId.HasValue).Select(x => x.ItemId.Value).Distinct().ToList();
            var items = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel { Ids = ids });
            var models = new List<LandedCostAddToOrderItemModel>();
            foreach (var billItem in addedItems)
            {
                // Every row is mapped, including rows without an ItemId, so the batch has exactly
                // one model per input row.
                var model = MapAddedToBillItem(billItem, items);
                models.Add(model);
            }
            AddNewLandedOrderItems(models, settings);
            ValidateAppliedToAllocateAmount();
            RaiseCanExecuteChanged();
            return true;
        }

        /// <summary>
        /// Same pattern as InitBillItems, mapping purchase order rows through
        /// MapAddedToPurchaseOrderItem.
        /// </summary>
        private async Task<bool> InitPurchaseItems(IList<PurchaseOrderItemListItemDto> addedItems, CompanySettingsDto settings)
        {
            var ids = addedItems.Where(x => x.ItemId.HasValue).Select(x => x.ItemId.Value).Distinct().ToList();
            var items = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel { Ids = ids });
            var models = new List<LandedCostAddToOrderItemModel>();
            foreach (var purchaseOrderItem in addedItems)
            {
                var model = MapAddedToPurchaseOrderItem(purchaseOrderItem, items);
                models.Add(model);
            }
            AddNewLandedOrderItems(models, settings);
            ValidateAppliedToAllocateAmount();
            RaiseCanExecuteChanged();
            return true;
        }

        /// <summary>
        /// Same pattern as InitBillItems, mapping each production request through
        /// MapAddedToProductionRequest.
        /// </summary>
        private async Task<bool> InitProductionRequests(IList<ProductionRequestListDto> addedItems, CompanySettingsDto settings)
        {
            var ids = addedItems.Where(x => x.ItemId.HasValue).Select(x => x.ItemId.Value).Distinct().ToList();
            var items = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel { Ids = ids });
            var models = new List<LandedCostAddToOrderItemModel>();

            foreach (var productionRequest in addedItems)
            {
                var model = MapAddedToProductionRequest(productionRequest, items);
                models.Add(model);
            }

            AddNewLandedOrderItems(models, settings);
            ValidateAppliedToAllocateAmount();
            RaiseCanExecuteChanged();
            return true;
        }

        /// <summary>
        /// Same pattern as InitBillItems, mapping ship order rows through MapAddedToShipOrderItem.
        /// </summary>
        private async Task<bool> InitShipOrderItems(IList<ShipOrderItemListDto> addedItems, CompanySettingsDto settings)
        {
            var ids = addedItems.Where(x => x.ItemId.HasValue).Select(x => x.ItemId.Value).Distinct().ToList();
            var items = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel { Ids = ids });
            var models = new List<LandedCostAddToOrderItemModel>();
            foreach (var shipOrderItem in addedItems)
            {
                var model = MapAddedToShipOrderItem(shipOrderItem, items);
                models.Add(model);
            }

            AddNewLandedOrderItems(models, settings);
            ValidateAppliedToAllocateAmount();
            RaiseCanExecuteChanged();
            return true;
        }

        /// <summary>
        /// Same pattern as InitBillItems, mapping invoice rows through MapAddedToInvoiceItem.
        /// </summary>
        private async Task<bool> InitInvoiceItems(IList<InvoiceItemListDto> addedItems, CompanySettingsDto settings)
        {
            var ids = addedItems.Where(x => x.ItemId.HasValue).Select(x => x.ItemId.Value).Distinct().ToList();
            var items = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel { Ids = ids });
            var models = new List<LandedCostAddToOrderItemModel>();
            foreach (var invoiceItem in addedItems)
            {
                var model = MapAddedToInvoiceItem(invoiceItem, items);
                models.Add(model);
            }
            AddNewLandedOrderItems(models, settings);
            ValidateAppliedToAllocateAmount();
            RaiseCanExecuteChanged();
            return true;
        }

        #endregion
    }
}
