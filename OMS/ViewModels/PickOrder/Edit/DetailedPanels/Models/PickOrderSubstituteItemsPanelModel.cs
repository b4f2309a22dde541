/*
 * Input for the substitute-items panel: the item being replaced, its suggested quantity, its price
 * and customer, and the ids of every pick order item the chosen substitute is applied to.
 */
namespace OMS.ViewModels.PickOrder.Edit.DetailedPanels.Models;

public class PickOrderSubstituteItemsPanelModel
{
    public long ItemId { get; set; }
    public string? ItemName { get; set; }
    public decimal SuggestedQty { get; set; }
    public decimal Price { get; set; }
    public long? CustomerId { get; set; }
    public IList<long> PickOrderItemIds { get; set; } = new List<long>();
}
