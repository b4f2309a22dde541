/*
 * Pairs an entity with a nullable truck type id, defaulting EntityType to ShipOrder when left
 * unset.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Schedule.Shipping;

public class AssignTruckTypeScheduleModel : IScheduleAssignmentIdentity
{
    public long EntityId { get; set; }
    public BusinessObjectType EntityType { get; set; } = BusinessObjectType.ShipOrder;
    public long? ShipOrderId { get; set; }
    public long? TruckTypeId { get; set; }
}
