/*
 * Gathers purchase order search values over BaseFilter: id lists, number texts, nullable ids,
 * from/to date pairs and many bool switches, plus ExportType for exports. Copy is a shallow
 * MemberwiseClone, so list properties such as BrandIds point at the same list in both the copy and
 * the original. Assigning a new list to the copy leaves the original alone, but adding to a shared
 * list changes both. IsEmpty reads only part of the properties, so the others never make the
 * filter count as non-empty.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.Interfaces.Vendor;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter.PurchaseOrder
{
    public class PurchaseOrderFilter : BaseFilter, IVendorCodeFilter
    {
        /// <summary>
        /// Counted by IsEmpty, where null or zero items both count as unset.
        /// </summary>
        public IList<long> PurchaseOrderIds { get; set; }
        public string SoNumber { get; set; }
        public string VendorPoNumber { get; set; }
        public long? VendorId { get; set; }
        /// <summary>
        /// Buckets, Statuses and Methods are not checked by IsEmpty, so a filter with only these
        /// set still reports empty.
        /// </summary>
        public IList<PurchaseOrderBucket> Buckets { get; set; }
        public IList<PurchaseOrderStatus> Statuses { get; set; }
        public IList<PurchaseOrderMethod> Methods { get; set; }
        public long? ItemId { get; set; }
        public long? CustomerId { get; set; }
        /// <summary>
        /// The four date bounds here are nullable one by one, so a range can be open at either end,
        /// and IsEmpty checks all four.
        /// </summary>
        public DateTime? PODateFrom { get; set; }
        public DateTime? PODateTo { get; set; }
        public DateTime? ExpectedDateFrom { get; set; }
        public DateTime? ExpectedDateTo { get; set; }
        /// <summary>
        /// LinkedSaleOrderId is left out of IsEmpty.
        /// </summary>
        public long? LinkedSaleOrderId { get; set; }
        public bool ViewAll { get; set; }
        public IList<long> BrandIds { get; set; }
        public IList<long> CategoryIds { get; set; }
        /// <summary>
        /// ItemClassIds, DepartmentIds, ColorIds and SizeIds, unlike BrandIds and CategoryIds, play
        /// no part in IsEmpty.
        /// </summary>
        public IList<long> ItemClassIds { get; set; }
        public IList<long> DepartmentIds { get; set; }
        public IList<long> ColorIds { get; set; }
        public IList<long> SizeIds { get; set; }
        public bool ShowEmailedOnly { get; set; }
        public bool ShowNotEmailedOnly { get; set; }
        public bool ShowWithClt { get; set; }
        /// <summary>
        /// Paid, Unpaid and PartiallyPaid are three separate switches, and IsEmpty reads none of
        /// them.
        /// </summary>
        public bool Paid { get; set; }
        public bool Unpaid { get; set; }
        public bool PartiallyPaid { get; set; }
        public DateTime? CancelDateFrom { get; set; }
        public DateTime? CancelDateTo { get; set; }
        public bool ExcludeVoid { get; set; }
        /// <summary>
        /// WarehouseId counts toward IsEmpty, but UserId below does not.
        /// </summary>
        public long? WarehouseId { get; set; }
        public long? UserId { get; set; }
        public bool CalculateBalance { get; set; }
        public bool CalculateCounters { get; set; }
        public bool HasNoRoute { get; set; }
        public bool LoadVendorCode { get; set; }
        public bool OnlySuggestedDeposit { get; set; }
        public bool ViewWithDiscount { get; set; }
        /// <summary>
        /// DiscountDateFrom and DiscountDateTo, unlike the other date pairs, are not part of
        /// IsEmpty.
        /// </summary>
        public DateTime? DiscountDateFrom { get; set; }
        public DateTime? DiscountDateTo { get; set; }
        public bool ExcludeHidedFromPurchasing { get; set; }
        public bool ShowOnlyOrdersWithNotChangedPrice { get; set; }
        public IList<long> TagIds { get; set; }
        public IList<long> AttentionNeededReasonIds { get; set; }

        /// <summary>
        /// The file format of an export made with this filter.
        /// </summary>
        public ExportTypes ExportType { get; set; }

        /// <summary>
        /// A copy of the filter, so an export can change it without touching the list's filter.
        /// </summary>
        public PurchaseOrderFilter Copy() => (PurchaseOrderFilter)MemberwiseClone();
        /// <summary>
        /// AttentionNeededOnly, NoAttentionNeededOnly and HideReceivedPickups are also outside
        /// IsEmpty.
        /// </summary>
        public bool AttentionNeededOnly { get; set; }
        public bool NoAttentionNeededOnly { get; set; }
        public bool HideReceivedPickups { get; set; }

        /// <summary>
        /// Needs every listed id, text and date to be unset and both lists null or empty. It also
        /// requires ShowEmailedOnly, ShowNotEmailedOnly and ShowWithClt all to be false. With the
        /// defaults left false, an unset filter is empty.
        /// </summary>
        [JsonIgnore]
        public override bool IsEmpty => (PurchaseOrderIds == null || PurchaseOrderIds.Count == 0) &&
            string.IsNullOrEmpty(SoNumber) && string.IsNullOrEmpty(VendorPoNumber) &&
            !VendorId.HasValue && !ItemId.HasValue && !CustomerId.HasValue &&
            !PODateFrom.HasValue && !PODateTo.HasValue && !ExpectedDateFrom.HasValue && !ExpectedDateTo.HasValue &&
            !CancelDateFrom.HasValue && !CancelDateTo.HasValue && !WarehouseId.HasValue &&
            (BrandIds == null || BrandIds.Count == 0) && (CategoryIds == null || CategoryIds.Count == 0) &&
            !ShowEmailedOnly && !ShowNotEmailedOnly && !ShowWithClt;

    }
}
