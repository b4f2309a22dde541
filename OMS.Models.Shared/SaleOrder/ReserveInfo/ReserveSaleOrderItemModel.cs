using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Item;

namespace OMS.Models.Shared.SaleOrder.ReserveInfo;

/// <summary>
/// One line in a reserve request; both lists start empty rather than null.
/// </summary>
public class ReserveSaleOrderItemModel: IdModel, IUomReserveSaleOrderItem
{
    public ReserveSaleOrderItemModel()
    {
        this.PriorityShipOrderItemIds = new List<long>();
        this.InStockReservationInfo = new List<InStockReservationModel>();
    }

    public decimal Ordered { get; set; }

    /// <summary>
    /// Qty to Allocate
    /// </summary>
    public decimal? AllocateQty { get; set; }

    /// <summary>
    /// Qty to Reserve
    /// </summary>
    public decimal? ReserveQty { get; set; }

    /// <summary>
    /// Qty to Reserve or Allocate
    /// </summary>
    public decimal? Qty => this.AllocateQty == null && this.ReserveQty == null 
        ? null 
        : (this.AllocateQty ?? 0) + (this.ReserveQty ?? 0);
    /// <summary>
    /// Qty is null only when both parts are null; otherwise a null part counts as 0. For example,
    /// AllocateQty 3 and ReserveQty null give 3.
    /// </summary>
    public long? UnitOfMeasureId { get; set; }

    public AllocationType AllocationType { get; set; }

    /// <summary>
    /// Need for Purchase Order and Transfer Request
    /// </summary>
    public decimal? AdjustmentQty { get; set; }

    /// <summary>
    /// Need for Purchase Order and Transfer Request
    /// </summary>
    public decimal? AdjustmentCost { get; set; }

    public long? WarehouseId { get; set; }

    public long? LocationId { get; set; }

    public long? PalletId { get; set; }

    public ReserveItemAction Action { get; set; }

    public long? SaleOrderId { get; set; }

    public string Reason { get; set; }

    /// <summary>
    /// You should set it when you skip processing for some sales order items.
    /// </summary>
    public bool SkipProcess { get; set; }

    /// <summary>
    /// We need this Ids for the inventory activity history
    /// </summary>
    public long? AddedById { get; set; }
    public string OrderName { get; set; }
    public BusinessObjectType AddedByType { get; set; }
    public string AddedByPanel { get; set; }

    /// <summary>
    /// Starts empty so callers can enumerate it without a null check.
    /// </summary>
    public IList<long> PriorityShipOrderItemIds { get; set; }

    public IList<InStockReservationModel> InStockReservationInfo { get; set; }
}
