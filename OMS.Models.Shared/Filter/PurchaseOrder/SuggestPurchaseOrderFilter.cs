/*
 * Holds the settings for purchase order suggestions based on sales: item and warehouse ids,
 * forecast and sales date windows, a list of extra sales date ranges, exclusion toggles, and the
 * forecast algorithm with its prediction interval. It does not derive from BaseFilter, so no
 * inherited paging or ordering applies. Three values are marked JsonIgnore; they never travel in
 * JSON, and code must fill them directly.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.PurchaseOrder.Suggest;
using OMS.Models.Shared.Reports.SaleOrder;

namespace OMS.Models.Shared.Filter.PurchaseOrder
{
    /// <summary>
    /// фильтр для подсчета информации по продажам
    /// </summary>
    public class SuggestPurchaseOrderFilter
    {
        /// <summary>
        /// These are arrays, not the IList used by most filters here; either one is null when a
        /// request leaves it out.
        /// </summary>
        public long[] ItemIds { get; set; }

        public long[] WarehouseIds { get; set; }

        public IList<SuggestPoItemSalesDto> ItemSoldOverride { get; set; }

        public DateTime? ForecastDateFrom { get; set; }

        public DateTime? ForecastDateTo { get; set; }

        public int? LeadTime { get; set; }

        public DateTime? SalesDateFrom { get; set; }

        public DateTime? SalesDateTo { get; set; }

        public DateTime? SalesDate2From { get; set; }

        public DateTime? SalesDate2To { get; set; }

        public IList<SalesDateRangeDto> SalesDateRanges { get; set; }

        public bool CalculateProcessSaleOrder { get; set; }

        public bool IncludeNotReservedQty { get; set; }

        public bool IncludeDraftSaleOrder { get; set; }

        /// <summary>
        /// A plain decimal, so it is 0 when not sent, not null.
        /// </summary>
        public decimal AdditionalPercent { get; set; }

        public bool CalculateIncludingSafetyStock { get; set; }

        public bool ExcludeRequests { get; set; }

        public bool ExcludeOnPO { get; set; }

        /// <summary>
        /// Exclude purchase order drafts
        /// </summary>
        public bool ExcludePODraft { get; set; }

        /// <summary>
        /// Exclude purchase order requests
        /// </summary>
        public bool ExcludePORequest { get; set; }

        public bool ExcludeSlt { get; set; }
        /// <summary>
        /// This list is a separate value from the ExcludeSlt flag; nothing in this class links the
        /// two.
        /// </summary>
        public IList<long> ExcludedSltIds { get; set; }

        public bool RoundForecast { get; set; }

        public bool ExcludeZeroSalesRanges { get; set; }

        /// <summary>
        /// From date
        /// </summary>
        public DateTime? ExcludedDateFrom { get; set; }

        public DateTime? ExcludedDateTo { get; set; }

        public bool NotGroupByWarehouses { get; set; }

        public SuggestPurchaseOrderSplitDateRanges SplitDateRange { get; set; }

        #region Forecast algorithm

        public ForecastAlgorithm ForecastAlgorithm { get; set; }

        public ForecastingAlgorithmPredictionInterval PredictionInterval { get; set; }

        #endregion

        #region Grpc client fields

        /// <summary>
        /// Newtonsoft skips these three values in both directions, so a request cannot set the
        /// statistics URL, the domain or the forecasting result; code has to assign them.
        /// </summary>
        [JsonIgnore]
        public string SalesStatisticsUrl { get; set; }

        [JsonIgnore]
        public string Domain { get; set; }

        [JsonIgnore]
        public SalesForecastingResultDto SalesForecastingResult { get; set; }

        #endregion
    }
}
