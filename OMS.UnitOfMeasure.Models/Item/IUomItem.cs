/*
 * Declares an item's cost, average cost and list cost; only ListCost may be null.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.Item;

public interface IUomItem : IUomObject
{
    decimal ItemCost { get; set; }
    decimal AvgCost { get; set; }
    decimal? ListCost { get; set; }
}
