/*
 * Declares non-nullable stock quantities and item cost, with both the current Rate and a
 * RegularRate, on top of IUomObject.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.Item;

public interface IUomSellingItem : IUomObject
{
    decimal InStock { get; set; }
    decimal PhysicallyInStock { get; set; }
    decimal ItemCost { get; set; }
    decimal Rate { get; set; }
    decimal RegularRate { get; set; }
}
