/*
 * Identifies a scheduled entity by its id and BusinessObjectType, with an optional ship order id.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Schedule.Shipping;

public interface IScheduleAssignmentIdentity
{
    long EntityId { set; get; }
    BusinessObjectType EntityType { set; get; }
    long? ShipOrderId { set; get; }
}
