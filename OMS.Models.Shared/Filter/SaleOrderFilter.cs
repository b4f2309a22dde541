/*
 * Carries the search criteria for sale order lists, extending BaseFilter with optional values,
 * range bounds, id lists and on/off switches. A nullable value or a null list means that criterion
 * was not given, and each From/To pair bounds a range on one side or on both. ApplyFilterRules is
 * its only behavior. Once an order number or barcode is supplied, it drops the order and create
 * date ranges so that such a lookup is not narrowed by dates. It changes the instance only when it
 * is called.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Customer;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Models.Shared.Filter
{
    public class SaleOrderFilter : BaseFilter
    {
        public long? Id { get; set; }
        public long? ItemId { get; set; }
        public string OrderNumber { get; set; }
        public string Barcode { get; set; }
        public long? CustomerId { get; set; }
        public long? WarehouseId { get; set; }
        public string ShipTo { get; set; }
        /// <summary>
        /// OrderDate and CreateDate bounds are the ones ApplyFilterRules clears; the ShipDate and
        /// CancelDate bounds are left as they are.
        /// </summary>
        public DateTime? OrderDateFrom { get; set; }
        public DateTime? OrderDateTo { get; set; }
        public DateTime? ShipDateFrom { get; set; }
        public DateTime? ShipDateTo { get; set; }
        public DateTime? CancelDateFrom { get; set; }
        public DateTime? CancelDateTo { get; set; }
        public IList<OrderHoldOnReason> AccountStatuses { get; set; }
        /// <summary>
        /// Newtonsoft.Json skips this property, so request JSON cannot set it and only code can,
        /// unlike AccountStatuses above, which is read from the request.
        /// </summary>
        [JsonIgnore]
        public OrderHoldOnReason MergedAccountStatuses { get; set; }
        /// <summary>
        /// A new instance starts with an empty list here, as it does for Statuses,
        /// InventoryStatuses, BrandIds, CategoryIds, LabelIds and RequestLabelIds, while lists
        /// without an initializer start as null; the setter can still assign null.
        /// </summary>
        public IList<SaleOrderBucket> Buckets { get; set; } = new List<SaleOrderBucket>();
        public IList<SaleOrderStatus> Statuses { get; set; } = new List<SaleOrderStatus>();
        public decimal? OrderAmountFrom { get; set; }
        public decimal? OrderAmountTo { get; set; }
        public IList<SaleOrderInventoryStatus> InventoryStatuses { get; set; } = new List<SaleOrderInventoryStatus>();
        public string CustomerPhone { get; set; }
        public bool ViewAll { get; set; }
        public bool PendingQuote { get; set; }
        public long? LinkedSaleOrderId { get; set; }
        /// <summary>
        /// Ignored by Newtonsoft.Json like MergedAccountStatuses, so the user cannot be chosen
        /// through request JSON.
        /// </summary>
        [JsonIgnore]
        public long? UserId { get; set; }
        public IList<long> SaleOrderIds { get; set; }
        public IList<long> BrandIds { get; set; } = new List<long>();
        public IList<long> CategoryIds { get; set; } = new List<long>();
        public IList<long> PaymentTermIds { get; set; }
        public string CustomerPO { get; set; }
        public IList<long> LabelIds { get; set; } = new List<long>();
        public bool OnlyNoLabels { get; set; }
        public bool OnlyWithLabels { get; set; }
        public bool LoadInventoryStatusCounters { get; set; }
        public bool LoadOrderStatusCounters { get; set; }
        public bool LoadAccountStatusCounters { get; set; }
        public IList<long> SalesRepIds { get; set; }
        public IList<long> AltSalesRepIds { get; set; }
        public string TrackingNumber { get; set; }
        public long? CreatedBy { get; set; }
        public long? AssignedToId { get; set; }
        public bool LoadOrderAddresses { get; set; }
        public IList<long> RequestLabelIds { get; set; } = new List<long>();
        public IList<SaleOrderItemStatus> ItemStatuses { get; set; }
        public IList<long> ZoneIds { get; set; }
        public IList<ShipOrderSchedulingBucket> ShipOrderSchedulingBuckets { get; set; }
        public IList<long> CustomerIds { get; set; }
        public IList<CompanySize> CompanySizes { get; set; }
        public bool WithoutCompanySize { get; set; }
        public IList<long> CustomerTypeIds { get; set; }
        public bool HoldOrder { get; set; }
        public string CreditCard { get; set; }
        public bool DontLoadAdditionalInfo { get; set; }
        public bool ExcludeChannels { get; set; }
        public bool ExcludeWholesale { get; set; }
        public DateTime? CreateDateFrom { get; set; }
        public DateTime? CreateDateTo { get; set; }
        public int? AgeFrom { get; set; }
        public int? AgeTo { get; set; }
        public bool ShowOnlyHold { get; set; }
        public bool ShowOnlyDeliveryOrders { get; set; }
        public bool ShowOnlyPickupOrders { get; set; }
        public bool ShowNotSendEmail { get; set; }
        public bool ShowNotSendSms { get; set; }
        public IList<long> TagIds { get; set; }
        public IList<long> AttentionNeededReasonIds { get; set; }
        public bool AttentionNeededOnly { get; set; }
        public bool NoAttentionNeededOnly { get; set; }
        
        /// <summary>
        /// Clears the order and create date ranges when OrderNumber or Barcode is non-empty.
        /// Example: OrderNumber "SO-1" with OrderDateFrom set ends with all four date bounds null,
        /// while OrderNumber "" with Barcode null returns at once and keeps them. Repeated calls
        /// give the same result.
        /// </summary>
        public void ApplyFilterRules()
        {
            // When both are null or empty there is no direct lookup, so the date ranges stay in
            // force.
            if (string.IsNullOrEmpty(OrderNumber) && string.IsNullOrEmpty(Barcode))
            {
                return;
            }
            OrderDateFrom = null;
            OrderDateTo = null;
            CreateDateFrom = null;
            CreateDateTo = null;
        }
    }
}
