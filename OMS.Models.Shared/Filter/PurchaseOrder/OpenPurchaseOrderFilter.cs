/*
 * Holds purchase order search values on top of BaseFilter and overrides IsEmpty with a narrow test
 * over four of them.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.Interfaces.Vendor;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter.PurchaseOrder
{
    public class OpenPurchaseOrderFilter : BaseFilter, IVendorCodeFilter
    {
        public long? PurchaseOrderId { get; set; }
        public long? VendorId { get; set; }
        public bool ViewAll { get; set; }
        /// <summary>
        /// JsonIgnore makes Newtonsoft skip UserId both ways, so a JSON body can't supply it and
        /// code must set it after binding.
        /// </summary>
        [JsonIgnore]
        public long? UserId { get; set; }
        public long? WarehouseId { get; set; }
        public long? ItemId { get; set; }
        public DateTime? PODateFrom { get; set; }
        public DateTime? PODateTo { get; set; }
        public DateTime? ExpectedDateFrom { get; set; }
        public DateTime? ExpectedDateTo { get; set; }
        public string VendorPoNumber { get; set; }
        public long? CreatedBy { get; set; }
        public IList<long> BrandIds { get; set; }
        public IList<long> CategoryIds { get; set; }
        public bool ViewVendorAcknowledgement { get; set; }
        public bool LoadVendorCode { get; set; }
        public bool ShowOnlyOrdersWithNotChangedPrice { get; set; }

        /// <summary>
        /// Only PurchaseOrderId, VendorId, BrandIds and CategoryIds count here: with just ItemId =
        /// 5 or a date range set, IsEmpty is still true.
        /// </summary>
        public override bool IsEmpty => !PurchaseOrderId.HasValue && !VendorId.HasValue &&
            (BrandIds == null || BrandIds.Count == 0) &&
            (CategoryIds == null || CategoryIds.Count == 0);
    }
}
