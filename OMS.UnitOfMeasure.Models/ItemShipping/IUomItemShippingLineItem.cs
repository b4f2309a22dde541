/*
 * Declares optional cost, price and ordered, shipping-available and shipped quantities. The three
 * lettered sales prices are non-nullable, so they always carry a value.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.ItemShipping;

public interface IUomItemShippingLineItem : IUomObject
{
    decimal? ItemCost { get; set; }
    decimal? ItemPrice { get; set; }
    decimal? OrderedQty { get; set; }
    decimal? ShippingAvailable { get; set; }
    decimal? ShippedQty { get; set; }
    decimal SalesPriceA { get; set; }
    decimal SalesPriceB { get; set; }
    decimal SalesPriceC { get; set; }
}
