/*
 * Data holder for an item list panel: which item types to show, and whether to exclude
 * not-landed-cost items.
 */
namespace OMS.ViewModels.ShipOrders.DetailedPanels.Models;

public class ShipOrderItemsListDetailedPanelModel
{
    public IList<Shared.Common.Enums.Item.ItemType> ItemTypes { get; set; }
    public bool ExcludeNotLandedCostItems { get; set; }
}
