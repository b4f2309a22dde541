/*
 * One stop row of a bulk route save: the ship order or other document it holds, its decimal
 * position and manual grouping, its address change mode, the driver delivery window, and the truck
 * and driver chosen for it. It implements IStopAddressChangeItem and IShippingRouteItem, so code
 * written against those interfaces can handle these rows together with other item types.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Address;
using Newtonsoft.Json;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class BulkSaveRouteItemContract : IStopAddressChangeItem, IShippingRouteItem
    {
        public long? TruckTypeId { get; set; }
        public long? TruckDriverId { get; set; }

        public long? Id { get; set; }
        public long? ShipOrderId { get; set; }
        public long? AdditionalOrderId { get; set; }
        /// <summary>
        /// Read together with AdditionalOrderId to say which kind of document that id refers to.
        /// </summary>
        public BusinessObjectType AdditionalOrderType { get; set; }

        public decimal Index { get; set; }
        public string ManualStopGroupKey { get; set; }
        public int? ManualStopGroupOrder { get; set; }
        public StopAddressChangeMode AddressChangeMode { get; set; }
        /// <summary>
        /// Newtonsoft skips StopAddressOnly, so a client can neither send nor receive it, and only
        /// code inside the process sets it.
        /// </summary>
        [JsonIgnore]
        public bool StopAddressOnly { get; set; }

        public DateTime? DriverDeliveryDate { get; set; }
        public DateTime? DriverDeliveryDateTimeFrom { get; set; }
        public DateTime? DriverDeliveryDateTimeTo { get; set; }
        public DateTime? DeliveryDuration { get; set; }
        public DateTime? DeliveryBufferTime { get; set; }
        public string Memo { get; set; }
        public string COD { get; set; }
        public bool Fixed { get; set; }

        public long? ShippingZoneId { get; set; }
        public OrderAddressDto ShippingAddress { get; set; }
        public string BulkGroupKey { get; set; }
    }
}
