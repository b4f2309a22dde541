/*
 * Exposes a single nullable ListCost on top of IUomObject.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.Item;

public interface IUomItemListCostHistory : IUomObject
{
    decimal? ListCost { get; set; }
}
