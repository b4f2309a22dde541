/*
 * Declares two optional vendor costs, ItemVendorCost and ItemVendorLastCost, on top of IUomObject.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.Item;

public interface IUomLinkedItemVendor : IUomObject
{
    decimal? ItemVendorCost { get; set; }
    decimal? ItemVendorLastCost { get; set; }
}
