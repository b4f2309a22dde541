/*
 * Pairs an optional item cost with an optional unit of measure id.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Item.Item;

public class ItemCostDto : BaseDto
{
    public decimal? ItemCost { get; set; }

    public long? UnitOfMeasureId { get; set; }
}
