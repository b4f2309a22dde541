/*
 * Turns rows picked from document lists (work orders, sale order, invoice, ship order, production
 * request, purchase order and bill items) into LandedCostAddToOrderItemModel targets for landed
 * cost allocation. The two Init methods load the selling items for the rows' distinct item ids in
 * one call and map each row. They then pass the models with the company settings to
 * AddNewLandedOrderItems, and only afterwards revalidate the applied amount and refresh command
 * states. Each Map method matches the row's selling item by ItemId, names the source document as
 * Order and its line as OrderItemId/OrderItemType, and copies cost, quantity and packing fields.
 * Purchase order and bill rows also carry duty and tariff, taking the item's defaults when the row
 * has none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.LandedCost;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Bill;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.ProductionRequest;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.WorkOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Core.Base;

namespace OMS.ViewModels.LandedCost
{
    public partial class LandedCostMainViewModel : BaseViewModel
    {
        /// <summary>
        /// Adds the chosen work orders as landed cost targets; completes with true once items are
        /// added, validated and command states refreshed.
        /// </summary>
        private async Task<bool> InitWorkOrders(IList<WorkOrderListItemDto> addedItems, CompanySettingsDto settings)
        {
            // Rows without an ItemId are left out of the lookup and repeated ids are requested
            // once, so ids 5, 5, null, 7 become [5, 7]; a row with no ItemId ends up with a null
            // ItemModel.
            var itemsIds = addedItems.Where(x => x.ItemId != null).Select(x => x.ItemId!.Value).Distinct().ToList();
            var sellingItems = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel { Ids = itemsIds });
            var addToOrderItemModels = new List<LandedCostAddToOrderItemModel>();
            foreach (var addedItem in addedItems)
            {
                var model = MapAddedToWorkOrder(addedItem, sellingItems);
                addToOrderItemModels.Add(model);
            }
            // The new models must be in the target list before validation, so the check below sees
            // the totals that include them.
            AddNewLandedOrderItems(addToOrderItemModels, settings);
            // Rechecks the applied amount against the amount to allocate now that more targets
            // exist.
            ValidateAppliedToAllocateAmount();
            // Command availability depends on the updated list and validation result, so it is
            // refreshed last.
            RaiseCanExecuteChanged();
            return true;
        }
        
        
        /// <summary>
        /// Same flow as InitWorkOrders for sale order lines: one batch load of selling items for
        /// the distinct item ids, mapping, adding, validating, then refreshing commands.
        /// </summary>
        private async Task<bool> InitSaleOrderItems(IList<SaleOrderItemListDto> addedItems, CompanySettingsDto settings)
        {
            var itemsIds = addedItems.Where(x => x.ItemId != null).Select(x => x.ItemId!.Value).Distinct().ToList();
            var sellingItems = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel { Ids = itemsIds });
            var addToOrderItemModels = new List<LandedCostAddToOrderItemModel>();
            foreach (var addedItem in addedItems)
            {
                var model = MapAddedToSaleOrderItem(addedItem, sellingItems);
                addToOrderItemModels.Add(model);
            }
            AddNewLandedOrderItems(addToOrderItemModels, settings);
            ValidateAppliedToAllocateAmount();
            RaiseCanExecuteChanged();
            return true;
        }

        /// <summary>
        /// Maps an invoice line, using the invoice reference carried on the row as Order and
        /// copying its cost, discount rate, amount and packing fields unchanged.
        /// </summary>
        private LandedCostAddToOrderItemModel MapAddedToInvoiceItem(InvoiceItemListDto addedItem,
            IList<SellingItemModel> itemModels)
        {
            return new LandedCostAddToOrderItemModel
            {
                Order = addedItem.Invoice,
                OwnerName = addedItem.CustomerName,
                ItemId = addedItem.ItemId,
                ItemModel = itemModels.FirstOrDefault(x => x.Id == addedItem.ItemId),
                ItemName = addedItem.ItemName,
                ItemDescription = addedItem.ItemDescription,
                Cost = addedItem.ItemCost,
                DiscountRate = addedItem.DiscountRate,
                ItemAmount = addedItem.ItemAmount,
                OrderItemId = addedItem.Id,
                OrderItemType = BusinessObjectType.InvoiceItem,
                Qty = addedItem.Qty,
                UnitOfMeasure = addedItem.UnitOfMeasure,
                CasePack = addedItem.CasePack,
                QtyCasePack = addedItem.QtyCasePack,
                CartonCBMRule = addedItem.CartonCBMRule,
                AlreadyAppliedLandedCostAmount = addedItem.LandedCostAmount
            };
        }
        
        /// <summary>
        /// A work order has no separate line, so the work order itself is both the Order and the
        /// order item, and both ids are its Id.
        /// </summary>
        private LandedCostAddToOrderItemModel MapAddedToWorkOrder(WorkOrderListItemDto addedItem, IList<SellingItemModel> itemModels)
        {
            // A received work order is measured by what was received, any other status by what was
            // ordered; this quantity feeds both Qty and the unit cost below.
            var qty = (addedItem.Status == WorkOrderStatus.Received) ? addedItem.ReceivedQty : addedItem.OrderedQty;

            // ItemAmount is the work order's total cost rounded with RoundTotal, and OwnerName is
            // the first customer's name, or null when there are no customers.
            var model = new LandedCostAddToOrderItemModel
            {
                Order = new NameDto
                {
                    Id = addedItem.Id,
                    Name = addedItem.Number,
                    BusinessObjectType = BusinessObjectType.WorkOrder
                },
                OwnerName = addedItem.Customers?.FirstOrDefault()?.Name,
                ItemId = addedItem.ItemId,
                ItemModel = itemModels.FirstOrDefault(x => x.Id == addedItem.ItemId),
                ItemName = addedItem.ItemName,
                ItemDescription = addedItem.ItemDescription,
                ItemAmount = RoundHelper.RoundTotal(addedItem.TotalCost),
                OrderItemId = addedItem.Id,
                OrderItemType = BusinessObjectType.WorkOrder,
                Qty = qty,
                UnitOfMeasure = addedItem.UnitOfMeasure,
                AlreadyAppliedLandedCostAmount = addedItem.LandedCostAmount,
            };

            // The model's Qty was already set above, so a zero quantity stays 0 on the model; the
            // 1 only keeps the division below from dividing by zero.
            if (qty == 0)
            {
                qty = 1;
            }

            // Unit cost is total cost over quantity rounded as a rate: TotalCost 250 with 40
            // received gives 6.25, while a quantity of 0 gives a cost of 250.
            model.Cost = RoundHelper.RoundRate(addedItem.TotalCost / qty);

            return model;
        }
        
        /// <summary>
        /// Maps a sale order line with the row's SaleOrder reference as Order; the fields copied
        /// match the invoice mapping, including DiscountRate.
        /// </summary>
        private LandedCostAddToOrderItemModel MapAddedToSaleOrderItem(SaleOrderItemListDto addedItem, IList<SellingItemModel> itemModels)
        {
            return new LandedCostAddToOrderItemModel
            {
                Order = addedItem.SaleOrder,
                OwnerName = addedItem.CustomerName,
                ItemId = addedItem.ItemId,
                ItemModel = itemModels.FirstOrDefault(x => x.Id == addedItem.ItemId),
                ItemName = addedItem.ItemName,
                ItemDescription = addedItem.ItemDescription,
                Cost = addedItem.ItemCost,
                DiscountRate = addedItem.DiscountRate,
                ItemAmount = addedItem.ItemAmount,
                OrderItemId = addedItem.Id,
                OrderItemType = BusinessObjectType.SaleOrderItem,
                Qty = addedItem.Qty,
                UnitOfMeasure = addedItem.UnitOfMeasure,
                CasePack = addedItem.CasePack,
                QtyCasePack = addedItem.QtyCasePack,
                CartonCBMRule = addedItem.CartonCBMRule,
                AlreadyAppliedLandedCostAmount = addedItem.LandedCostAmount
            };
        }

        
        
        /// <summary>
        /// Builds the Order from the line's ship order id and number, since the row carries no
        /// ready reference; unlike sale order and invoice lines, no discount rate is copied.
        /// </summary>
        private LandedCostAddToOrderItemModel MapAddedToShipOrderItem(ShipOrderItemListDto addedItem, IList<SellingItemModel> itemModels)
        {
            return new LandedCostAddToOrderItemModel
            {
                Order = new NameDto
                {
                    Id = addedItem.ShipOrderId,
                    BusinessObjectType = BusinessObjectType.ShipOrder,
                    Name = addedItem.ShipOrderNumber
                },
                OwnerName = addedItem.CustomerName,
                ItemId = addedItem.ItemId,
                ItemModel = itemModels.FirstOrDefault(x => x.Id == addedItem.ItemId),
                ItemName = addedItem.ItemName,
                ItemDescription = addedItem.ItemDescription,
                Cost = addedItem.ItemCost,
                ItemAmount = addedItem.ItemAmount,
                OrderItemId = addedItem.Id,
                OrderItemType = BusinessObjectType.ShipOrderItem,
                Qty = addedItem.Qty,
                UnitOfMeasure = addedItem.UnitOfMeasure,
                CasePack = addedItem.CasePack,
                QtyCasePack = addedItem.QtyCasePack,
                CartonCBMRule = addedItem.CartonCBMRule,
                AlreadyAppliedLandedCostAmount = addedItem.LandedCostAmount
            };
        }
        
        /// <summary>
        /// Production request rows take their packing data from the item's default selling carton
        /// rule rather than from the row, and CasePack is left unset.
        /// </summary>
        private LandedCostAddToOrderItemModel MapAddedToProductionRequest(ProductionRequestListDto addedItem,
            IList<SellingItemModel> itemModels)
        {
            // Looked up once because it is needed for ItemModel and for both packing fields; the
            // code expects itemModels to hold a selling item for this ItemId, as it is
            // dereferenced without a null check.
            var itemModel = itemModels.FirstOrDefault(x => x.Id == addedItem.ItemId);
            // When the request has a SourceId the Order points to that sale order; otherwise it is
            // typed ProductionRequest and its Id is the null SourceId. QtyCasePack is the default
            // rule's UnitsPerCase, or null when the item has no default rule.
            var model = new LandedCostAddToOrderItemModel
            {
                Order = new NameDto
                {
                    Id = addedItem.SourceId,
                    BusinessObjectType = addedItem.SourceId != null ? BusinessObjectType.SaleOrder : BusinessObjectType.ProductionRequest,
                    Name = addedItem.SourceName
                },
                OwnerName = addedItem.CustomerName,
                ItemId = addedItem.ItemId,
                ItemModel = itemModel,
                ItemName = addedItem.ItemName,
                ItemDescription = addedItem.ItemDescription,
                Cost = addedItem.ItemCost,
                ItemAmount = addedItem.ItemAmount,
                OrderItemId = addedItem.Id,
                OrderItemType = BusinessObjectType.ProductionRequest,
                Qty = addedItem.Qty,
                UnitOfMeasure = addedItem.UnitOfMeasure,
                QtyCasePack = itemModel!.AdditionalInfo.DefaultSellingCartonCBMRule?.UnitsPerCase,
                CartonCBMRule = itemModel.AdditionalInfo.DefaultSellingCartonCBMRule,
                AlreadyAppliedLandedCostAmount = addedItem.LandedCostAmount
            };

            return model;
        }
        
        /// <summary>
        /// Maps a purchase order line; its Order is typed None rather than a purchase order type,
        /// the vendor is the owner, and the line's duty and tariff values travel with it.
        /// </summary>
        private LandedCostAddToOrderItemModel MapAddedToPurchaseOrderItem(PurchaseOrderItemListItemDto addedItem, IList<SellingItemModel> itemModels)
        {
            var model = new LandedCostAddToOrderItemModel
            {
                Order = new NameDto
                {
                    Id = addedItem.PurchaseOrderId,
                    BusinessObjectType = BusinessObjectType.None,
                    Name = addedItem.PurchaseOrderNumber
                },
                OwnerName = addedItem.VendorName,
                ItemId = addedItem.ItemId,
                ItemModel = itemModels.FirstOrDefault(x => x.Id == addedItem.ItemId),
                ItemName = addedItem.ItemName,
                ItemDescription = addedItem.ItemDescription,
                Cost = addedItem.ItemCost,
                ItemAmount = addedItem.ItemAmount,
                OrderItemId = addedItem.Id,
                OrderItemType = BusinessObjectType.PurchaseOrderItem,
                Qty = addedItem.Qty,
                UnitOfMeasure = addedItem.UnitOfMeasure,
                CasePack = addedItem.CasePack,
                QtyCasePack = addedItem.QtyCasePack,
                CartonCBMRule = addedItem.CartonCBMRule,
                Duty = addedItem.Duty,
                DutyPercent = addedItem.DutyPercent,
                DutyAllocatedAmount = addedItem.DutyAllocatedAmount,
                Tariff = addedItem.Tariff,
                TariffPercent = addedItem.TariffPercent,
                TariffAllocatedAmount = addedItem.TariffAllocatedAmount,
                AlreadyAppliedLandedCostAmount = addedItem.LandedCostAmount
            };

            // A line without its own duty takes the item's default duty and that duty's percent;
            // DutyAllocatedAmount keeps the line's value either way.
            if (model.Duty == null)
            {
                model.Duty = model.ItemModel?.AdditionalInfo?.Duty;
                model.DutyPercent = model.Duty?.Percent;
            }
            // Tariff falls back independently of duty, so a line can keep its own duty while
            // taking the item's tariff.
            if (model.Tariff == null)
            {
                model.Tariff = model.ItemModel?.AdditionalInfo?.Tariff;
                model.TariffPercent = model.Tariff?.Percent;
            }

            return model;
        }
        
        /// <summary>
        /// Same mapping as the purchase order line but for a bill line, with the Order typed Bill
        /// and built from the bill id and number.
        /// </summary>
        private LandedCostAddToOrderItemModel MapAddedToBillItem(BillItemListItemDto addedItem, IList<SellingItemModel> itemModels)
        {
            var model = new LandedCostAddToOrderItemModel
            {
                Order = new NameDto
                {
                    Id = addedItem.BillId,
                    BusinessObjectType = BusinessObjectType.Bill,
                    Name = addedItem.BillNumber
                },
                OwnerName = addedItem.VendorName,
                ItemId = addedItem.ItemId,
                ItemModel = itemModels.FirstOrDefault(x => x.Id == addedItem.ItemId),
                ItemName = addedItem.ItemName,
                ItemDescription = addedItem.ItemDescription,
                Cost = addedItem.ItemCost,
                ItemAmount = addedItem.ItemAmount,
                OrderItemId = addedItem.Id,
                OrderItemType = BusinessObjectType.BillItem,
                Qty = addedItem.Qty,
                UnitOfMeasure = addedItem.UnitOfMeasure,
                CasePack = addedItem.CasePack,
                QtyCasePack = addedItem.QtyCasePack,
                CartonCBMRule = addedItem.CartonCBMRule,
                Duty = addedItem.Duty,
                DutyPercent = addedItem.DutyPercent,
                DutyAllocatedAmount = addedItem.DutyAllocatedAmount,
                Tariff = addedItem.Tariff,
                TariffPercent = addedItem.TariffPercent,
                TariffAllocatedAmount = addedItem.TariffAllocatedAmount,
                AlreadyAppliedLandedCostAmount = addedItem.LandedCostAmount
            };

            // Duty falls back to the item's default duty and its percent only when the bill line
            // has none; with no matching selling item both stay null.
            if (model.Duty == null)
            {
                model.Duty = model.ItemModel?.AdditionalInfo?.Duty;
                model.DutyPercent = model.Duty?.Percent;
            }
            // Tariff uses the same fallback, checked separately from duty.
            if (model.Tariff == null)
            {
                model.Tariff = model.ItemModel?.AdditionalInfo?.Tariff;
                model.TariffPercent = model.Tariff?.Percent;
            }

            return model;
        }
    }
}
