/*
 * Holds a shipment notice for the remote API: carrier, routing, packaging, identifiers, cost and
 * invoice status, plus the orders that were shipped. Its JsonIgnore properties hold OMS-side
 * values that are never sent or read through Newtonsoft.Json.
 */
using OMS.ECommerce.Models.EcpRemoteApi.Orders.Invoice;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using Newtonsoft.Json;

namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.Shipment
{
    public class EcpShipmentOrderDto : BaseDto
    {
        public BusinessObjectType BusinessObjectType { get; set; }
        public long? ChannelId { get; set; }
        public string PoNumber { get; set; }
        public DateTime ShipmentDate { get; set; }
        public int PackagingCode { get; set; }
        public int LoadingQuantity { get; set; }
        public string ScacCode { get; set; }
        public string CarrierName { get; set; }
        public string Routing { get; set; }
        /// <summary>
        /// ShipmentStatusCode is the value sent on the wire. The ShipOrderStatus in ShipmentStatus
        /// below is ignored by JSON and is a separate field.
        /// </summary>
        public EcpShipmentStatus ShipmentStatusCode { get; set; }
        public string BolNumber { get; set; }
        /// <summary>
        /// ContainerID and SsccCode are marked nullable. The other strings have no annotation,
        /// though nothing here sets them.
        /// </summary>
        public string? ContainerID { get; set; }
        public string CarrierReferenceNumber { get; set; }
        public string TrackingNumber { get; set; }
        public decimal? ShippingCost { get; set; }
        /// <summary>
        /// This SSCC applies to the whole shipment, and each package has its own optional SsccCode
        /// as well.
        /// </summary>
        public string? SsccCode { get; set; }
        public int CarrierServiceLevel { get; set; }
        /// <summary>
        /// Orders is not initialized and is null until it is assigned.
        /// </summary>
        public List<EcpShipmentOrderParameterDto> Orders { get; set; }
        public EcpInvoiceStatus InvoiceStatus { get; set; }

        /// <summary>
        /// The four JsonIgnore properties must be set in code. A weight at this level stays
        /// separate from the weights on each order and package.
        /// </summary>
        [JsonIgnore]
        public ShipOrderStatus ShipmentStatus { get; set; }

        [JsonIgnore]
        public decimal? Weight { get; set; }

        [JsonIgnore]
        public long? SaleOrderId { get; set; }
        [JsonIgnore]
        public long ShipOrderId { get; set; }
    }
}
