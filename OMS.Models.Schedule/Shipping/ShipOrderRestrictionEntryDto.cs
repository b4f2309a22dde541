using OMS.Models.Shared.SaleOrder.Restriction;

namespace OMS.Models.Schedule.Shipping;

/// <summary>
/// List row for the ship-order PAST DUE restriction screen.
/// </summary>
public class ShipOrderRestrictionEntryDto
{
    /// <summary>
    /// One row per ship order; RestrictionInfo may be null.
    /// </summary>
    public long ShipOrderId { get; set; }
    public OrderRestrictionInfoDto RestrictionInfo { get; set; }
}
