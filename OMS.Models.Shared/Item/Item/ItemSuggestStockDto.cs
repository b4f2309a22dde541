/*
 * Carries the inputs for suggesting an item's stock: unreserved quantity, sales by age bucket and
 * costs. Any of them may be null.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Item.Item;

public class ItemSuggestStockDto : BaseDto
{
    public decimal? NotReserved { get; set; }

    public decimal? SoldLast30Days { get; set; }

    public decimal? SoldMore30Less60Days { get; set; }

    public decimal? SoldMore60Less90Days { get; set; }

    public decimal? SoldMore90Days { get; set; }

    public decimal? SoldQty { get; set; }

    public decimal? ListCost { get; set; }

    public decimal? LastCost { get; set; }
}
