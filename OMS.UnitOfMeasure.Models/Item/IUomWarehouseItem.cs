/*
 * Holds warehouse stock quantities, all nullable: safety stock, refill, outbound, available and
 * replenishment.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.Item;

public interface IUomWarehouseItem : IUomObject
{
    decimal? SafetyStockQty { get; set; }
    decimal? ReFillStockQty { get; set; }
    decimal? OutboundStockQty { get; set; }
    decimal? AvailableQty { get; set; }
    decimal? ReplenishmentQty { get; set; }
}
