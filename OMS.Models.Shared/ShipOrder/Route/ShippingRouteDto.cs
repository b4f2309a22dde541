/*
 * View model of a route: its number, status, date, warehouse, truck and driver, load totals, the
 * list of route orders and computed directions data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Models.Address;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class ShippingRouteDto : BaseDto
    {
        /// <summary>
        /// ShippingRouteOrders starts as an empty list, so WarehouseName and other readers do not
        /// meet null on a new instance.
        /// </summary>
        public ShippingRouteDto()
        {
            ShippingRouteOrders = new List<ShippingRouteOrderDto>();
        }

        public string Number { get; set; }
        public bool Printed { get; set; }
        public bool Endpoint { get; set; }
        public DateTime? RouteDate { get; set; }
        public ShippingRouteStatus Status { get; set; }
        public DateTime? ArrivedAtWarehouseDate { get; set; }
        public long? ArrivedAtWarehouseBy { get; set; }
        public OrderAddressDto WarehouseAddress { get; set; }
        /// <summary>
        /// Taken only from the first route order. It is null when the list is null or empty, and
        /// warehouses on later orders are ignored.
        /// </summary>
        public string WarehouseName => this.ShippingRouteOrders?.FirstOrDefault()?.WarehouseName;
        /// <summary>
        /// TruckTypeId and TruckDriverId are kept out of JSON, and clients see the TruckType and
        /// TruckDriver objects instead.
        /// </summary>
        [JsonIgnore]
        public long? TruckTypeId { get; set; }
        public NameDto TruckType { get; set; }
        [JsonIgnore]
        public long? TruckDriverId { get; set; }
        public DriverDto TruckDriver { get; set; }
        public string Note { get; set; }
        public int AssignedPallets { get; set; }
        public decimal TotalPallets { get; set; }
        public decimal TotalPiecesQty { get; set; }
        public decimal TotalWeight { get; set; }
        public decimal TotalQty { get; set; }
        public decimal TotalCases { get; set; }

        public IList<ShippingRouteOrderDto> ShippingRouteOrders { get; set; }

        public bool HasCustomersWithInReviewCustomerCredits { get; set; }
        public DateTime? ScheduledShipDateTime { get; set; }

        /// <summary>
        /// Distance, total minutes and the polyline hold computed directions for the route, and
        /// DirectionsComputedAt records when they were computed.
        /// </summary>
        public decimal? ComputedDistanceMiles { get; set; }
        public int? ComputedTotalMinutes { get; set; }
        public string DirectionsPolyline { get; set; }
        public DateTime? DirectionsComputedAt { get; set; }
        public OrderAddressDto EndAddress { get; set; }
    }
}
