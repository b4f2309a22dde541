/*
 * Row of daily totals for one warehouse and date in a store summary report. The IsHeader and
 * IsFooter flags let the same type mark header and footer rows. Unlike the other rows in this
 * namespace, it carries no DevExpress highlight attributes.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Reports.DataSources
{
    public class DailyStoreSummaryReportDataSourceRow
    {
        [SkipUtcConversion]
        public DateTime? Date { get; set; }

        public string WarehouseName { get; set; }

        public decimal? TotalSales { get; set; }

        public decimal? TotalReturn { get; set; }

        public decimal? TotalDiscount { get; set; }

        public decimal? NetSales { get; set; }

        public decimal? TotalGiftCards { get; set; }

        public decimal? TotalVoucherSales { get; set; }

        /// <summary>
        /// Total is stored as given and is not derived from the other amounts in this type.
        /// </summary>
        public decimal? Total { get; set; }

        public bool IsHeader { get; set; }

        public bool IsFooter { get; set; }
    }
}
