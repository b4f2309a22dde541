/*
 * Request to change the shipping address of route stops under a StopAddressChangeMode.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Address;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class ApplyStopAddressChangeContract
    {
        /// <summary>
        /// The route, a single route order or a list of stop route order ids can name the stops, so
        /// every selector is optional.
        /// </summary>
        public long? RouteId { get; set; }
        public long? RouteOrderId { get; set; }
        public IList<long> StopRouteOrderIds { get; set; }
        public StopAddressChangeMode AddressChangeMode { get; set; }
        public OrderAddressDto ShippingAddress { get; set; }
        public IList<StopAddressChangeDocumentContract> Documents { get; set; }
    }
}
