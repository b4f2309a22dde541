/*
 * Search text and an optional current route, used for finding scan candidates.
 */
namespace OMS.Models.Shared.ShipOrder.Route
{
    public class SearchShippingRouteScanCandidatesContract
    {
        public string Input { get; set; }
        public long? CurrentRouteId { get; set; }
    }
}
