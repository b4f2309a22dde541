using MoreLinq;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.SaleOrder.AllocationLifecycle;
using OMS.Models.Shared.SaleOrder.AllocationManagement;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using System;
using System.Collections.Generic;

namespace OMS.Domain.Models.SaleOrders;

/// <summary>
/// Allocation view for one sale order item: stock figures, summaries and the sources it can be
/// allocated from.
/// </summary>
public class SaleOrderItemAllocationModel : IdModel
{
    public SaleOrderItemAllocationModel()
    {
        // These lists start empty so the view can be filled without null checks;
        // ProductionLineRequestItems is not set here and may be null.
        InStockItems = new List<SaleOrderAllocationManagementInStockItemModel>();
        InStockDamagedItems = new List<SaleOrderAllocationManagementInStockItemModel>();
        PurchaseOrderItems = new List<SaleOrderAllocationManagementPurchaseOrderItemModel>();
        OtherStoresStockItems = new List<WarehouseQtyModel>();
        AddIntoExistingPurchaseOrders = new List<AddIntoExistingPurchaseOrderModel>();
    }

    public string ItemName { get; set; }
    public decimal ItemAvgCost { get; set; }
    public ItemType ItemType { get; set; }
    public long? SaleOrderItemId { get; set; }
    public decimal? IncreasedQty { get; set; }
    public decimal PickedQty { get; set; }
    public SaleOrderAllocationManagementAllocationType AllocationType { get; set; }
    public bool CanReserved { get; set; }
    public bool CanAllocateAndReserved { get; set; }
    public string UnitOfMeasureName { get; set; }
    public bool DontAllowPurchases { get; set; }
    public Guid UniqueId { get; set; }

    /// <summary>
    /// Can unreserve on qty increase
    /// </summary>
    public bool CanUnreserveOnIncrease { get; set; }

    /// <summary>
    /// Line production item.
    /// </summary>
    public bool LineProduction { get; set; }

    /// <summary>
    /// Qty on hand.
    /// </summary>
    public decimal QuantityOnHand { get; set; }

    /// <summary>
    /// Qty on hand without negative all locations.
    /// </summary>
    public decimal QuantityOnHandWithoutNegative { get; set; }

    /// <summary>
    /// Quantity on Sale orders = (Entered in an SO OR fulfills to SO and not shipped).
    /// Calculated as a sum of defined qty by user (doesnt include negative).
    /// </summary>
    public decimal QuantityOnSaleOrder { get; set; }

    /// <summary>
    /// Quantity that is available for the Shipping in Sale Order = QOH + Incoming - Reserved - Damaged.
    /// </summary>
    public decimal ShippingAvailableQty { get; set; }

    /// <summary>
    /// Quantity Available = Quantity On Hand - Negative SO Items - Negative Assembly Order Items - Negative TR Reservation - Negative Physical Inventory Line Item - Negative Assembly Consumption - Negative Manufacturing Consumption - Negative Cons. Consumption - Damaged.
    /// </summary>
    public decimal QuantityAvailable { get; set; }

    /// <summary>
    /// Damaged Qty = Damaged qty in all locations.
    /// </summary>
    public decimal DamagedQty { get; set; }

    /// <summary>
    /// Quantity on Purchase Orders.
    /// </summary>
    public decimal QuantityOnPurchaseOrders { get; set; }

    /// <summary>
    /// Reserved Quantity.
    /// </summary>
    public decimal QuantityReserved { get; set; }

    /// <summary>
    /// Incoming Quantity.
    /// </summary>
    public decimal QuantityIncoming { get; set; }

    /// <summary>
    /// On Orders = On SO + Negative SO + Negative ASO.
    /// </summary>
    public decimal QuantityOnShipOrders { get; set; }

    /// <summary>
    /// On Shipped quantity.
    /// </summary>
    public decimal QuantityOnShipped { get; set; }

    /// <summary>
    /// On Back order quantity.
    /// </summary>
    public decimal QuantityOnBackOrder { get; set; }

    /// <summary>
    /// Summary figures split the ordered amount into allocated, existing purchase order and new
    /// purchase order parts.
    /// </summary>
    public decimal SummaryOrdered { get; set; }
    public decimal SummaryAllocated { get; set; }
    public decimal SummaryExistingPO { get; set; }
    public decimal SummaryNewPO { get; set; }

    /// <summary>
    /// Default location.
    /// </summary>
    public InventoryLocationDto DefaultLocation { get; set; }

    public bool LotNumberedItem { get; set; }

    #region Items/Stock tab

    public IList<SaleOrderAllocationManagementInStockItemModel> InStockItems { get; set; }

    public IList<SaleOrderAllocationManagementInStockItemModel> InStockDamagedItems { get; set; }
    #endregion

    public IList<SaleOrderAllocationManagementPurchaseOrderItemModel> PurchaseOrderItems { get; set; }
    public IList<WarehouseQtyModel> OtherStoresStockItems { get; set; }
    public IList<AddIntoExistingPurchaseOrderModel> AddIntoExistingPurchaseOrders { get; set; }
        
    public IList<SaleOrderAllocationManagementProductionLineRequestItemModel> ProductionLineRequestItems { get; set; }

    public bool PreventPurchaseOrderRequests { get; set; }
    public SaleOrderAllocationLifecycleDto AllocationLifecycle { get; set; }

    /// <summary>
    /// Returns the item name, so debug output and string joins show the name instead of the type.
    /// </summary>
    public override string ToString()
    {
        return ItemName;
    }
}
