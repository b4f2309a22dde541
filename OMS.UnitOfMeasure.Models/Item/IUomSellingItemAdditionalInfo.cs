/*
 * Holds costs, lettered sales prices and weight for a selling item. ListCost, SalesPriceCustom and
 * Weight are optional.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.Item;

public interface IUomSellingItemAdditionalInfo : IUomObject
{
    /// <summary>
    /// This is the only non-decimal member. Because it is nullable, an instance need not refer to a
    /// sale order item.
    /// </summary>
    long? SaleOrderItemId { get; set; }
    decimal AvgCost { get; set; }
    decimal? ListCost { get; set; }
    decimal ItemCost { get; set; }
    decimal SalesPriceA { get; set; }
    decimal SalesPriceB { get; set; }
    decimal SalesPriceC { get; set; }
    decimal? SalesPriceCustom { get; set; }
    decimal? Weight { get; set; }
}
