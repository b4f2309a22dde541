/*
 * Holds receiving-by-vendor summary values on BaseReportFilter: an optional ItemId, four id lists
 * and bool switches, all with no initializer.
 */
using OMS.Models.Shared.Base.Filter;
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter.Receiving
{
    public class ReceivingByVendorSummaryReportFilter : BaseReportFilter
    {
        public long? ItemId { get; set; }
        public IList<long> ItemClassIds { get; set; }
        public IList<long> BrandIds { get; set; }
        public IList<long> DepartmentIds { get; set; }
        public IList<long> CategoryIds { get; set; }
        /// <summary>
        /// Each IncludeAll switch is a separate property from the matching id list and starts
        /// false.
        /// </summary>
        public bool IncludeAllBrands { get; set; }
        public bool IncludeAllCategories { get; set; }
        public bool IncludeAllItemClasses { get; set; }
        public bool ShowCost { get; set; }
        public bool IncludeProformaBills { get; set; }
        public bool IncludeInReviewBills { get; set; }
    }
}
