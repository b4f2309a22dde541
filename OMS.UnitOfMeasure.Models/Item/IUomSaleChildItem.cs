/*
 * Exposes nullable Ordered and OrderedInGroup quantities on top of IUomObject.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.Item;

public interface IUomSaleChildItem : IUomObject
{
    decimal? Ordered { get; set; }
    decimal? OrderedInGroup { get; set; }
}
