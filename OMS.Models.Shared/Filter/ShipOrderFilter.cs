/*
 * Criteria for ship order lists on top of BaseFilter, made of single values, id lists and
 * switches. It overrides IsEmpty to report whether any of a fixed subset of criteria is set.
 * Members outside that subset leave IsEmpty true; these include Ids, ShipOrderStatus, Bucket,
 * Barcode, the tag and payment term lists and every bool switch. UserId and LoadList are ignored
 * by Newtonsoft.Json and can only be set in code.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.ShipOrders;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter
{
    public class ShipOrderFilter : BaseFilter
    {
        public long? ItemId { get; set; }

        /// <summary>
        /// Only these ship orders, in these statuses.
        /// </summary>
        public IList<long> Ids { get; set; }

        public IList<OMS.Shared.Common.Enums.ShipOrders.ShipOrderStatus> ShipOrderStatus { get; set; }
        public string SalesOrderNumber { get; set; }
        public string ShippingOrderNumber { get; set; }
        public DateTime? SaleOrderDate { get; set; }
        public DateTime? ShipmentDate { get; set; }
        public long? CustomerId { get; set; }
        /// <summary>
        /// Held as text, so IsEmpty tests it with string.IsNullOrEmpty rather than HasValue.
        /// </summary>
        public string SalesOrderAmount { get; set; }
        public string CustomerPhone { get; set; }
        public long? ShippingMethodId { get; set; }
        public string ShipTo { get; set; }
        public ShipOrderBucket? Bucket { get; set; }
        public PickedStatus? PickedStatus { get; set; }
        public long? LinkedSaleOrderId { get; set; }
        public bool ViewAll { get; set; }
        public long? WarehouseId { get; set; }
        [JsonIgnore]
        public bool LoadList { get; set; }
        [JsonIgnore]
        public long? UserId { get; set; }
        public IList<long> BrandIds { get; set; }
        public IList<long> CategoryIds { get; set; }
        public IList<long> TagIds { get; set; }
        public IList<long> AttentionNeededReasonIds { get; set; }
        public bool AttentionNeededOnly { get; set; }
        public bool NoAttentionNeededOnly { get; set; }
        public IList<long> PaymentTermIds { get; set; }
        public string Barcode { get; set; }
        public bool AttentionNeeded { get; set; }
        public bool PaymentReceived { get; set; }
        public bool ExcludeWithoutItems { get; set; }
        public bool HoldOrder { get; set; }
        public bool UnholdOrder { get; set; }

        /// <summary>
        /// True only when none of the thirteen listed criteria is set: nullable values have no
        /// value, strings are null or empty, and CategoryIds and BrandIds are null or have no
        /// items. Example: setting only BrandIds to [5] gives false, while setting only Barcode
        /// "123" or only Ids gives true.
        /// </summary>
        public override bool IsEmpty
        {
            get
            {
                return !ItemId.HasValue
                       && string.IsNullOrEmpty(SalesOrderNumber)
                       && string.IsNullOrEmpty(ShippingOrderNumber)
                       && !ShipmentDate.HasValue
                       && !ShippingMethodId.HasValue
                       && !CustomerId.HasValue
                       && !WarehouseId.HasValue
                       && !SaleOrderDate.HasValue
                       && string.IsNullOrEmpty(SalesOrderAmount)
                       && string.IsNullOrEmpty(ShipTo)
                       && string.IsNullOrEmpty(CustomerPhone)
                       && (CategoryIds == null || CategoryIds.Count == 0)
                       && (BrandIds == null || BrandIds?.Count == 0);
            }
        }
    }
}
