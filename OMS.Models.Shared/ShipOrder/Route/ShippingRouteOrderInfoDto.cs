/*
 * Extends NameDto with a stop's ship order and additional order references and a stop number. The
 * JSON-ignored members are derived on each read. IsShipOrderStop tests ShipOrderId, and Document
 * returns the ship order when that has a value and the additional order otherwise. MovementType is
 * null for ship-order stops and otherwise a label that ShippingScheduleRoutingDirections gives for
 * the additional order type.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class ShippingRouteOrderInfoDto : NameDto
    {
        public long? ShipOrderId { get; set; }
        public string ShipOrderNumber { get; set; }

        /// <summary>
        /// Always built as a ShipOrder reference, even when ShipOrderId is null.
        /// </summary>
        [JsonIgnore]
        public NameDto ShipOrder => new NameDto(ShipOrderId, ShipOrderNumber, BusinessObjectType.ShipOrder);

        public long? AdditionalOrderId { get; set; }
        public BusinessObjectType AdditionalOrderType { get; set; }
        public string AdditionalOrderNumber { get; set; }

        [JsonIgnore]
        public bool IsShipOrderStop => ShipOrderId.HasValue;

        [JsonIgnore]
        public NameDto Document => IsShipOrderStop
            ? new NameDto(ShipOrderId, ShipOrderNumber, BusinessObjectType.ShipOrder)
            : new NameDto(AdditionalOrderId, AdditionalOrderNumber, AdditionalOrderType);

        [JsonIgnore]
        public string MovementType => IsShipOrderStop ? null : ShippingScheduleRoutingDirections.LabelOf(AdditionalOrderType);

        public decimal? Stop { get; set; }
    }
}
