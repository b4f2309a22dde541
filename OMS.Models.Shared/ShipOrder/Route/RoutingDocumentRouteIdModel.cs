/*
 * Links one document's EntityId to the id of the shipping route it sits on.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class RoutingDocumentRouteIdModel
    {
        public long EntityId { get; set; }
        public long ShippingRouteId { get; set; }
    }
}
