/*
 * Lists an item's cost, average cost and its three sales price tiers.
 */
namespace OMS.Models.Shared.Item.Item;

public class ItemPricesDto
{
    public long ItemId { get; set; }

    public decimal ItemCost { get; set; }

    public decimal AvgCost { get; set; }

    public decimal SalesPriceA { get; set; }

    public decimal SalesPriceB { get; set; }

    public decimal SalesPriceC { get; set; }
}
