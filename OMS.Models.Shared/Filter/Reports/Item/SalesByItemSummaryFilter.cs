/*
 * Holds sales-by-item summary values on BaseReportFilter: id lists, text fields, amount bounds,
 * grouping choices and many bool switches.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.Dashboard;
using OMS.Shared.Common.Enums.SaleOrder;
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter.Reports.Item
{
    public class SalesByItemSummaryFilter : BaseReportFilter
    {
        public long? ItemId { get; set; }
        /// <summary>
        /// JsonIgnore makes Newtonsoft skip ItemIds both ways, so a JSON body can't fill it. It can
        /// only be set in code, beside the single ItemId above.
        /// </summary>
        [JsonIgnore]
        public IList<long> ItemIds { get; set; }
        /// <summary>
        /// Every bool here has no initializer and starts false.
        /// </summary>
        public bool OnlyItemsWithNotZeroQty { get; set; }
        public bool ExcludeInReview { get; set; }
        public bool ExcludeProforma { get; set; }
        public bool ShowCost { get; set; }
        public IList<long> ItemClassIds { get; set; }
        public IList<long> BrandIds { get; set; }
        public IList<long> DepartmentIds { get; set; }
        public IList<long> CategoryIds { get; set; }
        public IList<long> ChannelCustomerIds { get; set; }
        public IList<long> SalesRepIds { get; set; }
        public IList<long> AltSalesRepIds { get; set; }
        public IList<long> CustomerTypesIds { get; set; }
        public bool IncludeAllBrands { get; set; }
        public bool IncludeAllCategories { get; set; }
        public bool IncludeAllItemClasses { get; set; }
        public bool ShowOnlyReturns { get; set; }
        public bool ShowOnlyReturnFromEcp { get; set; }
        public bool ExcludeNotTrackable { get; set; }
        public bool ExcludeChannels { get; set; }
        public bool GroupByUnitOfMeasure { get; set; }
        public bool SkipReturns { get; set; }
        public string ShipTo { get; set; }
        public bool LoadOrders { get; set; }
        /// <summary>
        /// AvgAmountFrom and AvgAmountTo are separate nullables, so either end of the range may be
        /// left open.
        /// </summary>
        public decimal? AvgAmountFrom { get; set; }
        public decimal? AvgAmountTo { get; set; }
        public string ItemName { get; set; }
        public bool SearchArea { get; set; }
        public bool IncludeSO { get; set; }
        public bool IgnoreDates { get; set; }
        /// <summary>
        /// Also JsonIgnore, so it keeps its false default unless code sets it.
        /// </summary>
        [JsonIgnore]
        public bool SortItemByNumericName { get; set; }
        public bool ShowCommission { get; set; }
        public bool HideExcludeItems { get; set; }
        public bool LoadOrderItemIds { get; set; }
        /// <summary>
        /// A non-nullable enum, so when unset it holds the enum's zero value rather than null.
        /// </summary>
        public DashboardDateType GroupByDateType { get; set; }
        public long? VendorId { get; set; }
        /// <summary>
        /// Nullable, unlike GroupByDateType, so it starts null.
        /// </summary>
        public SaleOrderShippingStatus? SaleOrderShippingStatus { get; set; }
        public long? CreatedBy { get; set; }
        public bool GroupByArea { get; set; }
        public bool NeedItemColorSize { get; set; }
    }
}
