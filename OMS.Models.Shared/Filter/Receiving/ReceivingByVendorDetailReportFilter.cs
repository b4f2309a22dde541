/*
 * Holds receiving-by-vendor detail values on BaseReportFilter: typed Ids, an optional vendor and
 * item, sales rep and item group id lists, and bool switches.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter.Receiving
{
    public class ReceivingByVendorDetailReportFilter : BaseReportFilter
    {
        /// <summary>
        /// Entries are IdEntityTypeDto values, not bare ids.
        /// </summary>
        public IList<IdEntityTypeDto> Ids { get; set; }
        public long? VendorId { get; set; }
        public long? ItemId { get; set; }
        public IList<long> SalesRepIds { get; set; }
        public IList<long> ItemClassIds { get; set; }
        public IList<long> BrandIds { get; set; }
        public IList<long> DepartmentIds { get; set; }
        public IList<long> CategoryIds { get; set; }
        public bool IncludeAllBrands { get; set; }
        public bool IncludeAllCategories { get; set; }
        public bool IncludeAllItemClasses { get; set; }
        public bool ShowPurchaseOrders { get; set; }
        public bool ShowCost { get; set; }
        /// <summary>
        /// IncludeProformaBills and IncludeInReviewBills start false, as no property here has an
        /// initializer.
        /// </summary>
        public bool IncludeProformaBills { get; set; }
        public bool IncludeInReviewBills { get; set; }
    }
}
