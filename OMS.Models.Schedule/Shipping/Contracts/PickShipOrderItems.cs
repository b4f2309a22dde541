namespace OMS.Models.Schedule.Shipping.Contracts;

/// <summary>
/// Pairs one item with the ship orders it should be picked from.
/// </summary>
public class PickShipOrderItems
{
    /// <summary>
    /// Item Id
    /// </summary>
    /// <value>Item Id</value>
    public long? ItemId { get; set; }
    /// <summary>
    /// ShipOrderIds needs to be picked out for selected item
    /// </summary>
    public long?[] ShipOrderIds { get; set; }
}
