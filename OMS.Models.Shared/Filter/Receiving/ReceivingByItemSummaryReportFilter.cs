/*
 * Holds receiving summary report values on BaseReportFilter: an optional VendorId, four id lists
 * and bool switches, all starting null or false.
 */
using OMS.Models.Shared.Base.Filter;
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter.Receiving
{
    public class ReceivingByItemSummaryReportFilter : BaseReportFilter
    {
        public long? VendorId { get; set; }
        public IList<long> ItemClassIds { get; set; }
        public IList<long> BrandIds { get; set; }
        public IList<long> DepartmentIds { get; set; }
        public IList<long> CategoryIds { get; set; }
        /// <summary>
        /// Each IncludeAll switch is stored apart from its id list, and nothing here keeps them in
        /// step.
        /// </summary>
        public bool IncludeAllBrands { get; set; }
        public bool IncludeAllCategories { get; set; }
        public bool IncludeAllItemClasses { get; set; }
        public bool ShowPurchaseOrders { get; set; }
        public bool ShowCost { get; set; }
        public bool HideExcludeItems { get; set; }
    }
}
