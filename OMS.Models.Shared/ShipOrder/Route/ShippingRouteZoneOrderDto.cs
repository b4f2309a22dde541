using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Models.Address;
using System;

namespace OMS.Models.Shared.ShipOrder.Route
{
    /// <summary>
    /// A candidate row in zone planning. IsOnCurrentRoute marks orders already placed on the route
    /// being edited.
    /// </summary>
    public class ShippingRouteZoneOrderDto : BaseDto, IDocumentTagHeaderDto
    {
        public long ShipOrderId { get; set; }
        public string ShipOrderNumber { get; set; }
        public string Name { get; set; }
        public string CustomerName { get; set; }
        public string City { get; set; }
        public OrderAddressDto ShippingAddress { get; set; }
        public long ZoneId { get; set; }
        public string ZoneName { get; set; }
        public decimal TotalQty { get; set; }
        public decimal TotalPallets { get; set; }
        public decimal TotalWeight { get; set; }
        public bool IsOnCurrentRoute { get; set; }
        public PickedStatus PickedStatus { get; set; }
        public long? TagId { get; set; }
        public string TagName { get; set; }
        public string TagColor { get; set; }

        /// <summary>Document id for the shown document type (SO / DPO / DSO / TO). Used by the header.</summary>
        public long? EntityId { get; set; }
        public BusinessObjectType? EntityType { get; set; }
        public string DocumentNumber { get; set; }

        /// <summary>
        /// Pickup-only: which logistical bucket the pickup falls into. Null for sales orders.
        /// </summary>
        public RoutePickupStage? RoutePickupStage { get; set; }

        /// <summary>
        /// Pickup-only: the date the pickup becomes scheduled. Mirrors the per-type cascade
        /// the backend uses to pick a candidate's effective date; null for sales orders.
        /// </summary>
        public DateTime? RequestedPickupDate { get; set; }

        /// <summary>
        /// Nullable twins of the totals, so a missing value can be told apart from zero.
        /// </summary>
        public decimal? TotalQtyOrNull { get; set; }
        public decimal? TotalPalletsOrNull { get; set; }
        public decimal? TotalWeightOrNull { get; set; }
        public string TagHighlightColor { get; set; }
    }
}
