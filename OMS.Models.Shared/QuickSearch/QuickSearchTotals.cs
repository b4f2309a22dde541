/*
 * Search totals, where quantity and amount are always set and the average price and cost are
 * optional.
 */
namespace OMS.Models.Shared.QuickSearch;

public class QuickSearchTotals
{
    public decimal TotalQty { get; set; }
    public decimal? AvgPrice { get; set; }
    public decimal? AvgCost { get; set; }
    public decimal TotalAmount { get; set; }
}
