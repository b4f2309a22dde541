/*
 * Works out from company settings whether route stops are grouped together.
 */
using OMS.Models.Shared.Settings;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class RouteStopGroupingPolicy
    {
        public RouteStopGroupingPolicy()
        {
        }

        /// <summary>
        /// With null settings every flag is false. Ship orders group only when same-address
        /// grouping is on and different stop numbers are off, so if both settings are true then
        /// GroupShipOrders is false and DistinctStopNumberPerPosition is true.
        /// </summary>
        public RouteStopGroupingPolicy(CompanySettingsDto settings)
        {
            GroupCustomerCredits = settings?.GroupCustomerCreditsWithDeliveryStop ?? false;
            GroupShipOrders = settings?.GroupShipOrdersWithSameAddressStop == true &&
                              !(settings?.AddDifferentStopNumberForSameAddresses ?? false);
            DistinctStopNumberPerPosition = settings?.AddDifferentStopNumberForSameAddresses ?? false;
        }

        public bool GroupCustomerCredits { get; set; }
        public bool GroupShipOrders { get; set; }
        public bool DistinctStopNumberPerPosition { get; set; }
        /// <summary>
        /// True when neither kind of grouping applies, whatever DistinctStopNumberPerPosition
        /// holds.
        /// </summary>
        public bool IsDisabled => !GroupCustomerCredits && !GroupShipOrders;
    }
}
