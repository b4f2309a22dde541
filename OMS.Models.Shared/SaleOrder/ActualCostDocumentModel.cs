/*
 * Holds one actual-cost line for an order item: item, unit cost, quantity, unit of measure, and
 * the type, id, number, date and person of the order it came from. The total amount and the unit
 * abbreviation are computed from other properties, not stored. JSON-ignored members are left out
 * when Newtonsoft serializes the object.
 */
using System;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using Newtonsoft.Json;
using OMS.Shared.Common.Helpers;

namespace OMS.Models.Shared.SaleOrder
{
    public class ActualCostDocumentModel : IUnitOfMeasured, IUomActualCostDocument, IUomObject
    {
        public long? SaleOrderId { get; set; }
        public long? InvoiceId { get; set; }
        public long OrderItemId { get; set; }
        public long ItemId { get; set; }
        public decimal Cost { get; set; }
        public decimal Qty { get; set; }
        /// <summary>
        /// Recomputed from Qty times Cost on every read and never serialized. A product that falls
        /// exactly halfway between two rounding steps rounds away from zero. So a negative quantity
        /// gives a more negative total, not one closer to zero.
        /// </summary>
        [JsonIgnore]
        public decimal Amount => RoundHelper.RoundTotal(Qty * Cost, MidpointRounding.AwayFromZero);
        [JsonIgnore]
        public long? UnitOfMeasureId { get; set; }
        /// <summary>
        /// Only this object is serialized, not the JSON-ignored id above. When it is null,
        /// UnitOfMeasureAbbreviation returns null.
        /// </summary>
        public UnitOfMeasureDto UnitOfMeasure { get; set; }
        [JsonIgnore]
        public string UnitOfMeasureAbbreviation => UnitOfMeasure?.Abbreviation;
        public BusinessObjectType OrderType { get; set; }
        public long OrderId { get; set; }
        public string OrderNumber { get; set; }
        public DateTime Date { get; set; }
        public string PersonName { get; set; }
        [JsonIgnore]
        public long? VendorId { get; set; }
        public decimal? ListCost { get; set; }
    }
}
