using OMS.Models.Shared.Item.Item;

namespace OMS.Measurements.Models.Navigation;

/// <summary>
/// Carries the sale order context and the item sets offered for selection; both ids may be null.
/// </summary>
public class ItemSelectorNavigationModel(long? saleOrderId, long? customerId, IList<ItemSetShortDto> itemSetShortModels)
{
    public long? SaleOrderId { get; set; } = saleOrderId;

    public long? CustomerId { get; set; } = customerId;
    
    public IList<ItemSetShortDto> ItemSetShortModels { get; set; } = itemSetShortModels;

    public bool SkipRequirements { get; set; }
    
    /// <summary>
    /// Jambs requirements are present as an option to show jambs
    /// </summary>
    public bool HasJambsRequirements { get; set; }
}
