/*
 * Exposes a quantity with its cost, landed cost and total cost, none of which may be null.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.Item;

public interface IUomNotReservedQtyInfo : IUomObject
{
    decimal Qty { get; set; }
    decimal Cost { get; set; }
    decimal LandedCost { get; set; }
    decimal TotalCost { get; set; }
}
