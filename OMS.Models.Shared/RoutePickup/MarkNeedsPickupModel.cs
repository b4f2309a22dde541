/*
 * Asks to flag an entity, given by id and business object type, as needing pickup, optionally
 * updating the requested pickup date.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.RoutePickup;

public class MarkNeedsPickupModel
{
    public long EntityId { get; set; }
    public BusinessObjectType EntityType { get; set; }
    public bool UpdateRequestedPickupDate { get; set; }
    public DateTime? RequestedPickupDate { get; set; }
}
