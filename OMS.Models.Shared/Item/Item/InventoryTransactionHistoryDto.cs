/*
 * Holds an item's stock figures for a warehouse and unit of measure: on-hand, available,
 * allocated, damaged, sold, incoming, requested and in-transit quantities, plus last-30-days
 * sales.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Warehouse;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.Item.Item;

public class InventoryTransactionHistoryDto : BaseDto, IUomObject, IUnitOfMeasured
{
    public string? Name { get; set; }

    public string? Description { get; set; }

    public decimal Available { get; set; }

    public decimal QtyOnHand { get; set; }

    public decimal NegativeStockQty { get; set; }

    public decimal DamagedQty { get; set; }

    public decimal Adjustment { get; set; }

    /// <summary>
    /// Every quantity here is a non-nullable decimal that reads 0 when unset, except SafetyStock,
    /// which reads null when no value is given.
    /// </summary>
    public decimal? SafetyStock { get; set; }

    public decimal Allocated { get; set; }

    public decimal Sold { get; set; }

    public decimal Consignment { get; set; }

    public decimal Received { get; set; }

    public decimal PoRequested { get; set; }

    public decimal IncomingPO { get; set; }

    public decimal TransferRequested { get; set; }

    public decimal InTransit { get; set; }

    public decimal SltQty { get; set; }

    public decimal Last30DaysSold { get; set; }

    public decimal NotReservedQty { get; set; }

    public decimal DraftSaleOrderQty { get; set; }

    /// <summary>
    /// The unit and the warehouse each come as an id plus an object, and either one may be set
    /// without the other.
    /// </summary>
    public long? UnitOfMeasureId { get; set; }

    public UnitOfMeasureDto? UnitOfMeasure { get; set; }

    public long? WarehouseId { get; set; }

    public WarehouseDto? Warehouse { get; set; }
}
