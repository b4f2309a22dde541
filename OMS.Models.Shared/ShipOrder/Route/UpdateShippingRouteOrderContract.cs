/*
 * One stop in a route update request, implementing IStopAddressChangeItem and IShippingRouteItem.
 * It carries the stop index, delivery window, memo, fixed flag, address, COD, order references,
 * zone, manual grouping, address change mode and blank-stop fields.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;

using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Address;
using System;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class UpdateShippingRouteOrderContract: BaseDto, IStopAddressChangeItem, IShippingRouteItem
    {
        public decimal Index { get; set; }
        public DateTime? DriverDeliveryDate { get; set; }
        public DateTime? DriverDeliveryDateTimeFrom { get; set; }
        public DateTime? DriverDeliveryDateTimeTo { get; set; }
        public DateTime? DeliveryDuration { get; set; }
        public DateTime? DeliveryBufferTime { get; set; }
        public string Memo { get; set; }
        public bool Fixed { get; set; }

        public OrderAddressDto ShippingAddress { get; set; }

        public string COD { get; set; }

        public long? ShipOrderId { get; set; }

        public long? AdditionalOrderId { get; set; }
        public long? ShippingZoneId { get; set; }    
        public string ManualStopGroupKey { get; set; }
        public int? ManualStopGroupOrder { get; set; }
        public StopAddressChangeMode AddressChangeMode { get; set; }
        /// <summary>
        /// StopAddressOnly is JSON-ignored, so it is never taken from the request JSON and can only
        /// be set in code.
        /// </summary>
        [JsonIgnore]
        public bool StopAddressOnly { get; set; }

        public BusinessObjectType? AdditionalOrderType { get; set; }
        /// <summary>
        /// The interface sees a non-nullable type: a null AdditionalOrderType reads as
        /// BusinessObjectType.None, and a value set through the interface is stored in the nullable
        /// property.
        /// </summary>
        BusinessObjectType IShippingRouteItem.AdditionalOrderType
        {
            get => AdditionalOrderType ?? BusinessObjectType.None;
            set => AdditionalOrderType = value;
        }

        public bool IsBlank { get; set; }
        public string BlankStopName { get; set; }
        public long? BlankStopAddressId { get; set; }
    }
}
