using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.SaleOrder;

/// <summary>
/// One sale order of a bulk list loaded by the ship orders it ships: the ship order it was found
/// by and its hold state.
/// </summary>
public class SaleOrderListResultDto : NameDto
{
    public long? ShipOrderId { get; set; }

    public HoldOnStatus HoldOnStatus { get; set; }

    /// <summary>
    /// True when the order is held by hand (the hold flag), whatever its hold status.
    /// </summary>
    public bool IsOnHoldFlag { get; set; }
}
