/*
 * Pairs an InStock quantity with cost and price fields. ItemCost and ListCost are nullable, while
 * AvgCost and SalesPrice are not.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.Item;

public interface IUomInventoryItemInfo: IUomObject
{
    decimal InStock { get; set; }
    decimal? ItemCost { get; set; }
    decimal AvgCost { get; set; }
    decimal? ListCost { get; set; }
    decimal SalesPrice { get; set; }
}
