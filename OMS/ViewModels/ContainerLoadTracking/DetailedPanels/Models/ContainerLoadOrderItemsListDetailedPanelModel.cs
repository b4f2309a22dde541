using OMS.Shared.Common.Enums.Item;

namespace OMS.ViewModels.ContainerLoadTracking.DetailedPanels.Models;

/// <summary>
/// Filter options for a container-load order items list.
/// </summary>
public class ContainerLoadOrderItemsListDetailedPanelModel
{
    /// <summary>
    /// Null leaves the item type filter unset.
    /// </summary>
    public IList<ItemType>? ItemTypes { get; set; }

    public bool ExcludeNotLandedCostItems { get; set; }
}
