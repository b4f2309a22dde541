/*
 * Carries the safety stock quantity of one item, which may be null.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Item.Item;

public class ItemSafetyStockDto : BaseDto
{
    public decimal? SafetyStock { get; set; }
}
