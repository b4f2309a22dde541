/*
 * Describes one stop on a shipping route, with the ship order or additional order it carries, the
 * driver delivery window, quantities, payment fields, addresses, carrier, zone, grouping keys and
 * proof-of-delivery details. It implements IShippingRouteItem. Nearly all members are plain data;
 * DriverDeliveryDate and TimeFrame are computed from DriverDeliveryDateTimeFrom and
 * DriverDeliveryDateTimeTo. The constructor sets Pallets and OrderItems to empty lists, so a new
 * instance has both non-null.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Models.Address;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class ShippingRouteOrderDto : BaseDto, IShippingRouteItem
    {
        public ShippingRouteOrderDto()
        {
            Pallets = new List<NameDto>();
            OrderItems = new List<ShippingRouteOrderItemDto>();
        }

        public long ShippingRouteId { get; set; }

        /// <summary>
        /// Read-only: it is the date part of DriverDeliveryDateTimeFrom and is null when that is
        /// null, so a To time alone gives no date.
        /// </summary>
        public DateTime? DriverDeliveryDate
        {
            get => DriverDeliveryDateTimeFrom?.Date;
        }

        public DateTime? DriverDeliveryDateTimeFrom { get; set; }
        public DateTime? DriverDeliveryDateTimeTo { get; set; }
        public DateTime? DeliveryDuration { get; set; }
        public DateTime? DeliveryBufferTime { get; set; }
        public string WarehouseName { get; set; }
        public string Memo { get; set; }

        public long? ShipOrderId { get; set; }
        public string ShipOrderNumber { get; set; }

        public long? SourceOrderId { get; set; }
        public string SourceOrderNumber { get; set; }

        public BusinessObjectType SourceOrderType { get; set; }

        public long? AdditionalOrderId { get; set; }
        public string AdditionalOrderNumber { get; set; }
        public DateTime? AdditionalOrderDate { get; set; }
        public int? AdditionalOrderStatus { get; set; }
        public BusinessObjectType AdditionalOrderType { get; set; }

        public decimal Index { get; set; }
        public int AssignedPallets { get; set; }
        public decimal TotalPallets { get; set; }
        public decimal TotalPiecesQty { get; set; }
        public decimal TotalWeight { get; set; }

        public string PaymentTerm { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal OpenBalance { get; set; }
        public string COD { get; set; }
        
        public OrderAddressDto ShippingAddress { get; set; }

        public ShipOrderStatus ShipOrderStatus { get; set; }
        public int? ShipOrderPickedStatus { get; set; }
        public bool CanPick { get; set; }
        public decimal? ShipOrderPalletsCount { get; set; }
        public decimal TotalQty { get; set; }
        public decimal TotalShipQty { get; set; }
        public decimal TotalCases { get; set; }
        public long? CustomerId { get; set; }
        public long? ShipToId { get; set; }
        public string StopGroupKey { get; set; }
        public string ManualStopGroupKey { get; set; }
        public int? ManualStopGroupOrder { get; set; }
        public string CustomerName { get; set; }
        public string SalesRepName { get; set; }
        public string CompanyName { get; set; }
        /// <summary>
        /// Returns true if an order is fixed to current route and cannnot be moved to other routes automatically
        /// </summary>
        public bool Fixed { get; set; }
        public bool HasSignature { get; set; }
        public bool HasAnotherAttachment { get; set; }
        public DateTime? ShippedDateTime { get; set; }
        public string ShippedByName { get; set; }
        public int AttachmentCount { get; set; }
        public bool HasProofOfDelivery { get; set; }

        /// <summary>
        /// CarrierId is kept out of the JSON and only the Carrier object is serialized, while
        /// ShippingZoneId and ShippingZone are both serialized.
        /// </summary>
        [JsonIgnore]
        public long? CarrierId { get; set; }
        public CarrierDto Carrier { get; set; }
        public long? ShippingZoneId { get; set; }
        public ZoneDto ShippingZone { get; set; }

        /// <summary>
        /// TimeFrame is JSON-ignored and tagged with the TimeFrame email shortcut. It builds text
        /// from the date and times using the current culture's short date and time formats.
        /// </summary>
        [JsonIgnore]
        [EmailShortcutAttribute(OMS.Shared.Common.Enums.EmailTemplate.EmailShortcutType.TimeFrame)]
        public string TimeFrame
        {
            get
            {
                // The date comes only from the From time, so without it the result is empty even
                // when DriverDeliveryDateTimeTo is set.
                if (DriverDeliveryDate == null)
                {
                    return string.Empty;
                }

                var result = DriverDeliveryDate.Value.ToShortDateString();
                if (DriverDeliveryDateTimeFrom != null)
                {
                    result += " " + DriverDeliveryDateTimeFrom.Value.ToShortTimeString();
                }

                if (DriverDeliveryDateTimeTo != null)
                {
                    // Reaching here means DriverDeliveryDate was non-null, so the From time was
                    // already appended; for example From 8:00 and To 12:00 under en-US give the
                    // short date followed by "8:00 AM - 12:00 PM".
                    var delimiter = DriverDeliveryDateTimeFrom != null ? " - " : " ";
                    result += delimiter + DriverDeliveryDateTimeTo.Value.ToShortTimeString();
                }

                return result;
            }
        }

        public IList<NameDto> Pallets { get; set; }
        public IList<ShippingRouteOrderItemDto> OrderItems { get; set; }
        /// <summary>
        /// If true it means Label was added without previous change and without knowing for sure if it 
        /// will need Invoice after.
        /// Therefore if Invoice will be added to that Stop after, we will need to remove Label after
        /// because the only reason to keep it was Controller (BOL, Packing List) for Driver.
        /// </summary>
        public bool PrintInConfigurable { get; set; }
        /// <summary>
        /// HasStopAddressOverride and StopAddress are separate from ShippingAddress, so a stop can
        /// carry its own address next to the order's shipping address.
        /// </summary>
        public bool HasStopAddressOverride { get; set; }
        public OrderAddressDto StopAddress { get; set; }
        public bool IsBlank { get; set; }
        public string BlankStopName { get; set; }
        public long? BlankStopAddressId { get; set; }
        /// <summary>
        /// EtaDateTime, LegMiles and LegMinutes are nullable, so a stop can exist without computed
        /// travel values.
        /// </summary>
        public DateTime? EtaDateTime { get; set; }
        public decimal? LegMiles { get; set; }
        public int? LegMinutes { get; set; }
        public RoutePickupStage? RoutePickupStage { get; set; }
        public string TagName { get; set; }
        public string TagColor { get; set; }
    }
}
