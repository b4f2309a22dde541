/*
 * Declares a required ItemQty and an optional ItemCost on top of IUomObject.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.Item;

public interface IUomItemSubstitutedItem : IUomObject
{
    decimal ItemQty { get; set; }
    decimal? ItemCost { get; set; }
}
