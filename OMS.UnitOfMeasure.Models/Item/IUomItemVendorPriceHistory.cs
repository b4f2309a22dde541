/*
 * Exposes nullable quantity, cost and vendor list cost, with the same fields as
 * IUomItemPriceHistory but no prefix.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.Item;

public interface IUomItemVendorPriceHistory : IUomObject
{
    decimal? ItemQty { get; set; }
    decimal? ItemCost { get; set; }
    decimal? VendorListCost { get; set; }
}
