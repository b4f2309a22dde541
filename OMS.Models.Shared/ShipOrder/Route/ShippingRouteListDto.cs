/*
 * Represents one shipping route in a list, with its driver, truck, weight, status, print flag and
 * counts. Several JSON-ignored string fields hold semicolon-joined values, and MapOrders turns
 * them into the ShipOrders and ShippingZones lists that are serialized. MapOrders has to run after
 * those strings are filled, or the two lists stay as they were.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.ShipOrders;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class ShippingRouteListDto : BaseDto
    {
        public string Number { get; set; }
        public DateTime? RouteDate { get; set; }
        public long TruckDriverId { get; set; }
        public string TruckDriverName { get; set; }
        public long TruckTypeId { get; set; }
        public string TruckTypeName { get; set; }
        public decimal TotalWeight { get; set; }
        public ShippingRouteStatus Status { get; set; }
        public bool Printed { get; set; }
        public int StopsCount { get; set; }
        public int ShipOrderCount { get; set; }
        public int ShippedCount { get; set; }

        /// <summary>
        /// The JSON-ignored strings below are semicolon-separated and read in parallel: position i
        /// in each order string belongs to the same ship order, and position i in each zone string
        /// belongs to the same zone.
        /// </summary>
        [JsonIgnore]
        public string ShippingZoneIdsString { get; set; }

        [JsonIgnore]
        public string ShippingZoneNamesString { get; set; }

        [JsonIgnore]
        public string ShipOrderIdsString { get; set; }

        [JsonIgnore]
        public string OrderTypesString { get; set; }

        [JsonIgnore]
        public string ShipOrderNamesString { get; set; }

        [JsonIgnore]
        public string CustomerNamesString { get; set; }

        [JsonIgnore]
        public string CustomerDisplayNamesString { get; set; }

        public IList<ShipOrderCustomerDto> ShipOrders { get; set; }
        public IList<NameDto> ShippingZones { get; set; }

        /// <summary>
        /// Builds ShipOrders by pairing entries by position, so the id at index i gets the name,
        /// customer name, display name and order type at index i. If any of the five order strings
        /// is null or empty it returns at once, leaving both ShipOrders and ShippingZones
        /// untouched.
        /// </summary>
        public void MapOrders()
        {
            if (string.IsNullOrEmpty(ShipOrderIdsString) || string.IsNullOrEmpty(ShipOrderNamesString) ||
                string.IsNullOrEmpty(CustomerNamesString) || string.IsNullOrEmpty(CustomerDisplayNamesString) ||
                    string.IsNullOrEmpty(OrderTypesString))
            {
                return;
            }

            // Convert.ToInt64 throws on a non-numeric segment, and the id count sets the loop
            // length, so the other order strings need at least that many segments or indexing
            // throws.
            var ids = ShipOrderIdsString.Split(';').Select(x => Convert.ToInt64(x)).ToArray();
            var names = ShipOrderNamesString.Split(';').ToArray();
            var customerNames = CustomerNamesString.Split(';').ToArray();
            var customerDisplayNames = CustomerDisplayNamesString.Split(';').ToArray();
            var orderTypes = OrderTypesString.Split(';').ToArray();

            var shipOrders = new List<ShipOrderCustomerDto>();
            for (var i = 0; i < ids.Length; i++)
            {
                var id = ids[i];
                var name = names[i];
                var customerName = customerNames[i];
				var customerDisplayName = customerDisplayNames[i];

				// An order type segment that does not parse as an integer, such as an empty one,
				// falls back to 5 before the cast to BusinessObjectType.
				bool isEnumClassConverted = int.TryParse(orderTypes[i], out int docType);
                // fallback
                if (!isEnumClassConverted)
                {
                    docType = 5;
                }
                var shipOrder = new ShipOrderCustomerDto
                {
                    Id = id,
                    Name = name,
                    BusinessObjectType = (OMS.Shared.Common.Enums.BusinessObjectType)docType,
                    CustomerName = customerName,
					CustomerDisplayName = customerDisplayName
				};

                shipOrders.Add(shipOrder);
            }

            ShipOrders = shipOrders;

            // Zones are built only when both zone strings are non-empty; otherwise ShippingZones
            // is set to an empty list rather than left null.
            if (!string.IsNullOrEmpty(ShippingZoneIdsString) && !string.IsNullOrEmpty(ShippingZoneNamesString))
            {
                var zoneIds = ShippingZoneIdsString.Split(';').Select(x => Convert.ToInt64(x)).ToArray();
                var zoneNames = ShippingZoneNamesString.Split(';').ToArray();
                var shippingZones = new List<NameDto>();
                for (var i = 0; i < zoneIds.Length; i++)
                {
                    var zoneDto = new NameDto(zoneIds[i], zoneNames[i]);

                    shippingZones.Add(zoneDto);
                }

                ShippingZones = shippingZones;
                return;
            }
            ShippingZones = new List<NameDto>();
        }
    }
}
