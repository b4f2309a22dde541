/*
 * Holds receiving detail report values on BaseReportFilter: typed Ids, an optional vendor and
 * item, id lists and bool switches.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter.Receiving
{
    public class ReceivingByItemDetailReportFilter : BaseReportFilter
    {
        /// <summary>
        /// Each entry is an ItemOrderTypeModel rather than a bare long.
        /// </summary>
        public IList<ItemOrderTypeModel> Ids { get; set; }
        public long? VendorId { get; set; }
        public long? ItemId { get; set; }
        public IList<long> ItemClassIds { get; set; }
        public IList<long> BrandIds { get; set; }
        public IList<long> DepartmentIds { get; set; }
        public IList<long> CategoryIds { get; set; }
        public bool ShowPurchaseOrders { get; set; }
        /// <summary>
        /// These IncludeAll switches sit beside the matching id lists as separate properties.
        /// </summary>
        public bool IncludeAllBrands { get; set; }
        public bool IncludeAllCategories { get; set; }
        public bool IncludeAllItemClasses { get; set; }
        public bool ShowCost { get; set; }
        public bool HideExcludeItems { get; set; }
    }
}
