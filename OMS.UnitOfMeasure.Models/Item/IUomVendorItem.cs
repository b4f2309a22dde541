/*
 * Declares a required last cost and available quantity and an optional list cost.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.Item;

public interface IUomVendorItem : IUomObject
{
    decimal LastCost { get; set; }
    decimal? ListCost { get; set; }
    decimal AvailableQty { get; set; }
}
