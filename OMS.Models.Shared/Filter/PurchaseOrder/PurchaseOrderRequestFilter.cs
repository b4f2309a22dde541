/*
 * Holds purchase order request search values on BaseFilter: text fields, nullable ids, from/to
 * date pairs, several id and enum lists, and bool switches, none with an initializer.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.PurchaseOrder;
using System;
using System.Collections.Generic;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter.PurchaseOrder
{
    public class PurchaseOrderRequestFilter : BaseFilter
    {
        public string SourceNumber { get; set; }
        public string RequestNumber { get; set; }
        public long? CustomerId { get; set; }
        /// <summary>
        /// RequestDate and PODate bounds are separate nullables, so each range can be open at
        /// either end.
        /// </summary>
        public DateTime? RequestDateFrom { get; set; }
        public DateTime? RequestDateTo { get; set; }
        public DateTime? PODateFrom { get; set; }
        public DateTime? PODateTo { get; set; }
        public IList<PurchaseOrderMethod> Methods { get; set; }
        public long? ItemId { get; set; }
        public long? UserId { get; set; }
        public IList<long> BrandIds { get; set; }
        public IList<long> CategoryIds { get; set; }
        public IList<long> ItemClassIds { get; set; }
        public string Description { get; set; }
        public string ManufacturerPartNumber { get; set; }
        /// <summary>
        /// DepartmentId is a single nullable id, while brands, categories and item classes take
        /// lists.
        /// </summary>
        public long? DepartmentId { get; set; }
        public bool GroupByItem { get; set; }
        public long? WarehouseId { get; set; }
        /// <summary>
        /// VendorIds takes a list of ids, while AssignedVendor is free text, and the two are
        /// separate properties.
        /// </summary>
        public IList<long> VendorIds { get; set; }
        public string AssignedVendor { get; set; }
        public IList<BusinessObjectType> SourceTypes { get; set; }
        public IList<PurchaseOrderRequestType> RequestTypes { get; set; }
        public string CustomerPO { get; set; }
        public bool ExcludeHidedFromPurchasing { get; set; }
        public bool UseListCost { get; set; }
        public bool ShowCustomerDisplayName { get; set; }
    }
}
