/*
 * Holds one document that could not be added as a route stop, as its id, its business object type
 * and the rejection reason.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class AddRoutingDocumentRouteStopRejection
    {
        /// <summary>
        /// Leaves EntityId at zero and both enums at their default values.
        /// </summary>
        public AddRoutingDocumentRouteStopRejection()
        {
        }

        public AddRoutingDocumentRouteStopRejection(long entityId, BusinessObjectType entityType, AddRoutingDocumentRejectionReason reason)
        {
            EntityId = entityId;
            EntityType = entityType;
            Reason = reason;
        }

        public long EntityId { get; set; }
        public BusinessObjectType EntityType { get; set; }
        public AddRoutingDocumentRejectionReason Reason { get; set; }
    }
}
