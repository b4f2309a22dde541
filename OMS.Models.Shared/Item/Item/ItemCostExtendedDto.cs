/*
 * Adds an optional estimated cost and average cost to the cost and unit fields.
 */
namespace OMS.Models.Shared.Item.Item;

public class ItemCostExtendedDto : ItemCostDto
{
    public decimal? EstimatedCost { get; set; }

    public decimal? AvgCost { get; set; }
}
