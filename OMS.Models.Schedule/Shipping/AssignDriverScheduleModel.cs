/*
 * Pairs an entity with a nullable driver id; EntityType defaults to ShipOrder unless the caller
 * sets it.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Schedule.Shipping;

public class AssignDriverScheduleModel : IScheduleAssignmentIdentity
{
    public long EntityId { get; set; }
    public BusinessObjectType EntityType { get; set; } = BusinessObjectType.ShipOrder;
    public long? ShipOrderId { get; set; }
    public long? DriverId { get; set; }
}
