/*
 * Carries the allocation data for one sale order line: the order and line status, flags that gate
 * allocation actions, stock, purchase order, shipping and back order quantities, summary totals,
 * and lists of candidate sources such as in-stock lines, other stores' stock, damaged stock,
 * purchase orders and production line requests. The class holds data only. It derives no value
 * from another, so whoever fills it must keep the quantities and summaries consistent. The
 * constructor prepares most nested collections so callers can add to them directly.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.SaleOrder.AllocationLifecycle;
using OMS.Models.Shared.SaleOrder.AllocationManagement;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.SaleOrder
{
    public class SaleOrderItemAllocationInfoDto : BaseDto
    {
        /// <summary>
        /// Creates the lifecycle object and six of the seven lists, so those start empty rather
        /// than null; ProductionLineRequestItems is not created here and stays null until assigned,
        /// so readers of it must check for null.
        /// </summary>
        public SaleOrderItemAllocationInfoDto()
        {
            AllocationLifecycle = new SaleOrderAllocationLifecycleDto();

            InStockItems = new List<SaleOrderAllocationManagementInStockItemModel>();
            OtherStoresStockItems = new List<WarehouseQtyModel>();
            InStockDamagedItems = new List<SaleOrderAllocationManagementInStockItemModel>();
            PurchaseOrderItems = new List<SaleOrderAllocationManagementPurchaseOrderItemModel>();
            AddIntoExistingPurchaseOrders = new List<AddIntoExistingPurchaseOrderModel>();
            AvailableAllocationTypes = new List<SaleOrderAllocationManagementAllocationType>();
        }

        public long? SaleOrderId { get; set; }
        public SaleOrderType SaleOrderType { get; set; }
        public SaleOrderStatus SaleOrderStatus { get; set; }
        public SaleOrderItemStatus SaleOrderItemStatus { get; set; }
        public string ItemName { get; set; }
        public decimal ItemAvgCost { get; set; }
        /// <summary>
        /// Nullable, unlike the other quantities, so "no increase given" (null) stays distinct from
        /// an increase of zero.
        /// </summary>
        public decimal? IncreasedQty { get; set; }
        public decimal PickedQty { get; set; }
        public ItemType ItemType { get; set; }
        public long? SaleOrderItemId { get; set; }
        public bool CanUnreserveOnIncrease { get; set; }
        public bool CanReserved { get; set; }
        public bool CanAllocateAndReserved { get; set; }
        public string UnitOfMeasureName { get; set; }
        public bool DontAllowPurchases { get; set; }
        public Guid UniqueId { get; set; }
        public bool IsProcessed { get; set; }
        public bool IsDropShip { get; set; }
        public bool LineProduction { get; set; }
        public SaleOrderAllocationManagementAllocationType AllocationType { get; set; }
        public PointOfSaleProcessingActionType PointOfSaleProcessingActionType { get; set; }
        public bool CanCreatePoRequest { get; set; }

        public decimal QuantityOnHand { get; set; }
        public decimal QuantityOnHandWithoutNegative { get; set; }
        public decimal ShippingAvailableQty { get; set; }
        public decimal QuantityOnSaleOrder { get; set; }
        public decimal DamagedQty { get; set; }
        public decimal QuantityOnPurchaseOrders { get; set; }

        public decimal QuantityReserved { get; set; }
        public decimal QuantityIncoming { get; set; }

        public decimal QuantityOnShipOrders { get; set; }

        public decimal QuantityOnShipped { get; set; }
        public decimal QuantityOnBackOrder { get; set; }

        /// <summary>
        /// The Summary values are plain settable numbers; nothing in this class computes them from
        /// the quantity fields or the lists below.
        /// </summary>
        public decimal SummaryOrdered { get; set; }
        public decimal SummaryAllocated { get; set; }
        public decimal SummaryExistingPO { get; set; }
        public decimal SummaryNewPO { get; set; }
        public InventoryLocationDto DefaultLocation { get; set; }
        public bool LotNumberedItem { get; set; }
        public SaleOrderAllocationLifecycleDto AllocationLifecycle { get; set; }

        public IList<SaleOrderAllocationManagementInStockItemModel> InStockItems { get; set; }
        public IList<WarehouseQtyModel> OtherStoresStockItems { get; set; }
        public IList<SaleOrderAllocationManagementInStockItemModel> InStockDamagedItems { get; set; }
        public IList<SaleOrderAllocationManagementPurchaseOrderItemModel> PurchaseOrderItems { get; set; }
        public IList<AddIntoExistingPurchaseOrderModel> AddIntoExistingPurchaseOrders { get; set; }
        public IList<SaleOrderAllocationManagementProductionLineRequestItemModel> ProductionLineRequestItems { get; set; }
        public IList<SaleOrderAllocationManagementAllocationType> AvailableAllocationTypes { get; set; }

        public bool PreventPurchaseOrderRequests { get; set; }


        /// <summary>
        /// Returns ItemName as is, so a line without a name prints as null or empty.
        /// </summary>
        public override string ToString()
        {
            return ItemName;
        }
    }
}
