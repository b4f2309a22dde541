/*
 * Names one pickup document by its id, its business object type and its display Number.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class RoutePickupItemDto
    {
        public long EntityId { get; set; }
        public BusinessObjectType EntityType { get; set; }
        public string Number { get; set; }
    }
}
