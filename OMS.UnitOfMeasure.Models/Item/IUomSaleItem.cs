/*
 * Gathers a sale line's rate, costs, the lettered price levels A to C with a custom price, and
 * landed cost amount. It also holds incoming, in-stock and available quantities, weight, and
 * ordered, shipped, original and invoice quantities. Every member is nullable.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.Item;

public interface IUomSaleItem : IUomObject
{
    decimal? Rate { get; set; }
    decimal? ItemCost { get; set; }
    decimal? AvgCost { get; set; }
    decimal? ListCost { get; set; }
    decimal? SalesPriceA { get; set; }
    decimal? SalesPriceB { get; set; }
    decimal? SalesPriceC { get; set; }
    decimal? SalesPriceCustom { get; set; }
    decimal? LandedCostAmount { get; set; }
    decimal? IncomingPoQty { get; set; }
    decimal? InStockQty { get; set; }
    decimal? AvailableInStock { get; set; }
    decimal? Weight { get; set; }
    decimal? Ordered { get; set; }
    decimal? Shipped { get; set; }
    decimal? OriginalQty { get; set; }
    decimal? InvoiceQty { get; set; }
}
