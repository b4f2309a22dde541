/*
 * Returns the scan validation result together with the route's ShippingRouteDto in one response
 * object.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class AddShippingRouteStopByScanResultDto : BaseDto
    {
        public ValidateShippingRouteScanResultDto ScanResult { get; set; }
        public ShippingRouteDto Route { get; set; }
    }
}
