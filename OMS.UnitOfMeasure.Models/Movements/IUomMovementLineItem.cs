/*
 * Declares MoveQty and QtyOnToLocation as optional, while InStockQty and AvailableQty are
 * required.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.Movements;

public interface IUomMovementLineItem : IUomObject
{
    decimal? MoveQty { get; set; }
    decimal InStockQty { get; set; }
    decimal AvailableQty { get; set; }
    decimal? QtyOnToLocation { get; set; }
}
