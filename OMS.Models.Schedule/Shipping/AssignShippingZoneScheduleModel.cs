/*
 * Pairs an entity with a nullable shipping zone id; EntityType defaults to ShipOrder when the
 * caller leaves it unset.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Schedule.Shipping;

public class AssignShippingZoneScheduleModel : IScheduleAssignmentIdentity
{
    public long EntityId { get; set; }
    public BusinessObjectType EntityType { get; set; } = BusinessObjectType.ShipOrder;
    public long? ShipOrderId { get; set; }
    public long? ShippingZoneId { get; set; }
}
