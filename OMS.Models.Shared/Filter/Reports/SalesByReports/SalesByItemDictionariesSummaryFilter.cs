/*
 * Sales-by-item summary filter over item class, brand, department and category lists and customer,
 * rep and channel criteria, grouped by a GroupByReports value. ToInternalFilter turns it into this
 * type or a subclass through a Newtonsoft round trip.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Reports;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.Filter.Reports.SalesByReports
{
    public class SalesByItemDictionariesSummaryFilter : BaseReportFilter
    {
        public IList<long> ItemClassIds { get; set; }
        public IList<long> BrandIds { get; set; }
        public IList<long> DepartmentIds { get; set; }
        public IList<long> CategoryIds { get; set; }
        public IList<long> CustomerTypeIds { get; set; }
        public IList<long> SalesRepIds { get; set; }
        public IList<long> AltSalesRepIds { get; set; }
        public GroupByReports GroupBy { get; set; }
        public bool ExcludeInReview { get; set; }
        public bool ExcludeProforma { get; set; }
        public IList<long> ChannelCustomerIds { get; set; }
        public bool ExcludeChannels { get; set; }
        public bool ShowCost { get; set; }
        public long? ItemId { get; set; }
        public bool ShowTotalPieces { get; set; }
        public string TotalPiecesName { get; set; }
        public IList<string> StringIds { get; set; }
        public bool IncludeAllBrands { get; set; }
        public bool IncludeAllCategories { get; set; }
        public bool IncludeAllItemClasses { get; set; }
        public bool CheckDashboardSettings { get; set; }
        public bool ViewAll { get; set; }
        public bool HideExcludeItems { get; set; }
        public SaleOrderShippingStatus? SaleOrderShippingStatus { get; set; }
        public long? CreatedBy { get; set; }

        /// <summary>
        /// A copy of the filter's values as the given filter type, for a request of its own.
        /// </summary>
        public T ToInternalFilter<T>() where T : SalesByItemDictionariesSummaryFilter
        {
            // Serializes the runtime object to JSON text and reads it back as T, so the result
            // shares no lists with this filter. Only values Newtonsoft writes and can set on T
            // come through, and properties T adds keep their defaults. For example,
            // ToInternalFilter<SalesByItemDictionariesSummaryFilter>() gives a separate filter
            // with the same serialized values.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(Newtonsoft.Json.JsonConvert.SerializeObject(this));
        }
    }
}
