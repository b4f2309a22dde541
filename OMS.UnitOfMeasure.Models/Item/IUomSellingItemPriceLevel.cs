/*
 * Declares a sales price and a discounted sales price, both non-nullable.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.Item;

public interface IUomSellingItemPriceLevel : IUomObject
{
    decimal SalesPrice { get; set; }
    decimal DiscountedSalesPrice { get; set; }
}
