/*
 * Asks for one item's selling price history, optionally for a single unit.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Item.Filters;

public class ItemSellingPriceHistoryFilter : BaseFilter
{
    public long ItemId { get; set; }
    public long? UnitOfMeasureId { get; set; }
}
