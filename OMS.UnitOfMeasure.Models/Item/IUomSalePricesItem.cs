/*
 * Declares nullable item and average costs with sales prices A, B and C. Unlike IUomSaleItem, it
 * has no custom price or list cost.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.Item;

public interface IUomSalePricesItem : IUomObject
{
    decimal? ItemCost { get; set; }
    decimal? AvgCost { get; set; }
    decimal? SalesPriceA { get; set; }
    decimal? SalesPriceB { get; set; }
    decimal? SalesPriceC { get; set; }
}
