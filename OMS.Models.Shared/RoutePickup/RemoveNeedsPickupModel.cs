/*
 * Names the entity, by id and type, whose needs-pickup flag is removed.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.RoutePickup;

public class RemoveNeedsPickupModel
{
    public long EntityId { get; set; }
    public BusinessObjectType EntityType { get; set; }
}
