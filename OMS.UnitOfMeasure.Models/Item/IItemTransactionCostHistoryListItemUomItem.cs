/*
 * Declares the same four members as IBillListItemUomItem, again with only LandedCostPerQty
 * nullable, as a separate interface inheriting IUomObject.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.Item;

public interface IItemTransactionCostHistoryListItemUomItem : IUomObject
{
    decimal ItemCost { get; set; }
    decimal Qty { get; set; }
    decimal ItemAmount { get; set; }
    decimal? LandedCostPerQty { get; set; }
}
