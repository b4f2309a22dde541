/*
 * Data for one document that can sit on a route: a ship order or an additional order of some
 * BusinessObjectType, with its address, warehouse, load totals, delivery window, customer and
 * payment figures, carrier, driver, truck and zone. The same file holds ShippingRouteListCounters,
 * which counts routes per status.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Models.Address;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class ShippingRouteInfoDto : IShippingRouteItem
    {
        /// <summary>
        /// Pallets and OrderItems start empty, so a new item holds lists rather than null.
        /// </summary>
        public ShippingRouteInfoDto()
        {
            Pallets = new List<NameDto>();
            OrderItems = new List<ShippingRouteOrderItemDto>();
        }

        /// <summary>
        /// SourceOrderId, SourceOrderNumber and SourceOrderType identify a source document apart
        /// from the ship order and additional order fields below.
        /// </summary>
        public long? SourceOrderId { get; set; }
        public string SourceOrderNumber { get; set; }
        public BusinessObjectType SourceOrderType { get; set; }

        public long? Id { get; set; }
        public long? ShipOrderId { get; set; }
        public string ShipOrderNumber { get; set; }
        /// <summary>
        /// AdditionalOrderId and AdditionalOrderType together name a document other than a ship
        /// order. AdditionalOrderStatus is stored as a plain int and not as a typed enum.
        /// </summary>
        public long? AdditionalOrderId { get; set; }
        public BusinessObjectType AdditionalOrderType { get; set; }
        public string AdditionalOrderNumber { get; set; }
        public DateTime? AdditionalOrderDate { get; set; }
        public int? AdditionalOrderStatus { get; set; }

        public OrderAddressDto ShippingAddress { get; set; }
        public long WarehouseId { get; set; }
        public string WarehouseName { get; set; }
        public decimal TotalWeight { get; set; }
        public int AssignedPallets { get; set; }
        public decimal TotalPallets { get; set; }
        public decimal TotalPiecesQty { get; set; }
        public decimal TotalQty { get; set; }
        public decimal TotalCases { get; set; }

        /// <summary>
        /// DriverDeliveryDateFrom and DriverDeliveryDateTo bound the driver's delivery window, and
        /// both are optional.
        /// </summary>
        public DateTime? DriverDeliveryDateFrom { get; set; }
        public DateTime? DriverDeliveryDateTo { get; set; }
        public DateTime? DeliveryBufferTime { get; set; }
        public DateTime? ShippingPlanDate { get; set; }
        public string Memo { get; set; }
        public ShipOrderStatus ShipOrderStatus { get; set; }
        public long? CustomerId { get; set; }
        public long? ShipToId { get; set; }
        public string StopGroupKey { get; set; }
        public long? CarrierId { get; set; }
        public CarrierDto Carrier { get; set; }
        public string CustomerName { get; set; }
        public string CompanyName { get; set; }
        public string PaymentTerm { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal OpenBalance { get; set; }
        public string COD { get; set; }
        /// <summary>
        /// Stop is a nullable decimal, so an item can exist without a stop position.
        /// </summary>
        public decimal? Stop { get; set; }
        /// <summary>
        /// DriverId and TruckTypeId stay out of JSON, and clients get the Driver and TruckType
        /// objects instead.
        /// </summary>
        [JsonIgnore]
        public long? DriverId { get; set; }
        public DriverListDto Driver { get; set; }
        [JsonIgnore]
        public long? TruckTypeId { get; set; }
        public NameDto TruckType { get; set; }
        /// <summary>
        /// ShippingZoneId is the raw key, and ShippingZone carries the zone details for display.
        /// </summary>
        public long? ShippingZoneId { get; set; }
        public ZoneDto ShippingZone { get; set; }

        public IList<NameDto> Pallets { get; set; }

        public IList<ShippingRouteOrderItemDto> OrderItems { get; set; }
    }

    /// <summary>
    /// Route counts per status for a list: draft, in transit, completed and closed.
    /// </summary>
    public class ShippingRouteListCounters
    {
        public long DraftCount { get; set; }
        public long InTransitCount { get; set; }
        public long CompletedCount { get; set; }
        public long ClosedCount { get; set; }
    }
}
