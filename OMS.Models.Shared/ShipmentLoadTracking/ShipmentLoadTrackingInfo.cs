/*
 * Extends NameDto with an optional request order id and its business object type, stored as a
 * long.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ShipmentLoadTracking
{
    public class ShipmentLoadTrackingInfo : NameDto
    {
        public long? RequestOrderId { get; set; }
        public long? RequestOrderBusinessObjectType { get; set; }
    }
}
