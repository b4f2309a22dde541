/*
 * Adds an optional quantity to the inherited item cost and unit fields.
 */
namespace OMS.Models.Shared.Item.Item;

public class ItemCostQtyDto : ItemCostDto
{
    public decimal? Qty { get; set; }
}
