/*
 * Exposes bill line cost, quantity and amount, plus an optional landed cost per quantity, on top
 * of IUomObject.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.Item;

public interface IBillListItemUomItem : IUomObject
{
    decimal ItemCost { get; set; }
    decimal Qty { get; set; }
    decimal ItemAmount { get; set; }
    decimal? LandedCostPerQty { get; set; }
}
