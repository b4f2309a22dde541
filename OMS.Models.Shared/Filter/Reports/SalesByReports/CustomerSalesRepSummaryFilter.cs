/*
 * Customer and sales rep summary filter with grouping switches for customer, channel, wholesale
 * and date type, rep, channel and customer type lists, item dictionary lists with IncludeAll
 * switches, and options for totals, cost, commission and collection views.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Reports.Enums;
using OMS.Shared.Common.Enums.Dashboard;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.Filter.Reports.SalesByReports
{
    public class CustomerSalesRepSummaryFilter : BaseReportFilter
    {
        public bool GroupByCustomer { get; set; }
        public IList<long> ChannelCustomerIds { get; set; }
        public IList<long> SalesRepIds { get; set; }
        public IList<long> AltSalesRepIds { get; set; }
        public SaleOrderShippingStatus? SaleOrderShippingStatus { get; set; }
        /// <summary>
        /// Spelled CustomerTypesIds, unlike CustomerTypeIds in the other filters, so any code
        /// setting it must use this name.
        /// </summary>
        public IList<long> CustomerTypesIds { get; set; }
        public bool WithNoCustomerTypes { get; set; }
        public bool ExcludeInReview { get; set; }
        public bool ExcludeProforma { get; set; }
        public bool IsCollectionReport { get; set; }
        public bool OpenBalanceOnly { get; set; }
        public bool ShowCost { get; set; }
        public long? ItemId { get; set; }
        public bool CalculateTotal { get; set; }
        public bool LoadOrderItemIds { get; set; }
        public bool GroupByChannel { get; set; }
        public bool GroupByWholesale { get; set; }
        public bool ExcludeChannels { get; set; }
        public bool ViewAll { get; set; }
        public IList<long> ItemClassIds { get; set; }
        public IList<long> BrandIds { get; set; }
        public IList<long> DepartmentIds { get; set; }
        public IList<long> CategoryIds { get; set; }
        public bool IncludeAllBrands { get; set; }
        public bool IncludeAllCategories { get; set; }
        public bool IncludeAllItemClasses { get; set; }
        /// <summary>
        /// Ignored by Newtonsoft, so it is lost when the filter goes through JSON.
        /// </summary>
        [JsonIgnore]
        public CustomerNameType CustomerNameType { get; set; }
        public bool ShowCommission { get; set; }
        public bool HideExcludeItems { get; set; }
        public IList<long> ChannelIds { get; set; }
        /// <summary>
        /// A non-nullable enum, so it always carries a value, the enum's default when unset.
        /// </summary>
        public DashboardDateType GroupByDateType { get; set; }
        public long? CreatedBy { get; set; }
    }
}
