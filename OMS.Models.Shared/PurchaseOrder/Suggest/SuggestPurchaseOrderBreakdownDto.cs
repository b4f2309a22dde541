using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.PurchaseOrder.Suggest
{
    /// <summary>
    /// One period of a reorder suggestion. DateTo of a non-final period is set just before the next
    /// period starts, or at the next day for daily splits.
    /// </summary>
    public class SuggestPurchaseOrderBreakdownDto
    {
        /// <summary>
        /// Period boundaries are left out of UTC conversion, so the parsed dates keep their
        /// calendar values.
        /// </summary>
        [SkipUtcConversion]
        public DateTime? DateFrom { get; set; }

        [SkipUtcConversion]
        public DateTime? DateTo { get; set; }

        /// <summary>
        ///     Amount of days in current breakdown
        /// </summary>
        public int? Days { get; set; }
        
        public decimal? InStock { get; set; }

        /// <summary>
        ///     Forecast
        /// </summary>
        public decimal? Forecast { get; set; }

        /// <summary>
        ///     Income
        /// </summary>
        public decimal? Income { get; set; }

        /// <summary>
        ///     short line
        /// </summary>
        public decimal? SltQty { get; set; } = null;

        /// <summary>
        ///     Request
        /// </summary>
        public decimal? Requested { get; set; }

        /// <summary>
        ///     Avg Sold Per Day
        /// </summary>
        public decimal? AvgPerDay { get; set; }

        /// <summary>
        ///     ExtraDemand
        /// </summary>
        public decimal? ExtraDemand { get; set; }
        
        /// <summary>
        ///     Suggested Qty
        /// </summary>
        public decimal? SuggestQty { get; set; }

        public string UnitOfMeasureAbbreviation { get; set; }
    }
}
