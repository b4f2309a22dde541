/*
 * Exposes two non-nullable stock quantities, InStock and PhysicallyInStock, on top of IUomObject.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.Item;

public interface IUomInventoryItem : IUomObject
{
    decimal InStock { get; set; }
    decimal PhysicallyInStock { get; set; }
}
