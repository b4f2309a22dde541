/*
 * Adds an actual ship date and a shipping zone to the ids inherited from IdsModel.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ShipOrder;

public class SplitShipOrdersByAvailModel : IdsModel
{
    public DateTime? ActualShipDate { get; set; }

    public long? ShippingZoneId { get; set; }
}
