/*
 * Fields that identify a route stop: index, stop group key, ship-to, zone, stop type and blank
 * flag; no logic.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class ShippingRouteStopIdentityContract
    {
        public decimal Index { get; set; }
        public string StopGroupKey { get; set; }
        public long? ShipToId { get; set; }
        public long? ShippingZoneId { get; set; }
        public BusinessObjectType StopType { get; set; }
        public bool IsBlank { get; set; }
    }
}
