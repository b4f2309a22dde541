/*
 * Flattens every section of a sales dashboard into one row type, so a single DevExpress object
 * data source can feed all the report blocks. Each region fills its own fields: per-period revenue
 * and cost comparisons, order stats, an AR summary, sales broken down by item attributes, and
 * daily worksheet activity. The last two regions share SalesDashboardDataSourceItemRow for their
 * lines. No value is computed here; the producer sets each field, and any section it skips stays
 * null or false.
 */
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dashboard.BlockModels;
using OMS.Models.Shared.Reports.ARSummary;
using System;
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Dashboard
{
    /// <summary>
    /// Inherits BaseReportRow. A section the producer does not fill keeps its nullable fields null,
    /// its lists null and its flags false, so layouts must tolerate all three.
    /// </summary>
    [HighlightedClass]
    public class SalesDashboardDataSourceRow : BaseReportRow
    {
        #region Daily Sales Report

        [HighlightedMember] public DateTime? Date { get; set; }
        /// <summary>
        /// Day, Week, Month, Quarter and Year each repeat the same seven fields in the same order,
        /// so a new period or a new field must be added to all five groups.
        /// </summary>
        [HighlightedMember] public string? DayRevenueName { get; set; }
        [HighlightedMember] public decimal? DayRevenueCurrentAmount { get; set; }
        [HighlightedMember] public decimal? DayRevenuePreviousAmount { get; set; }
        /// <summary>
        /// Percent and IsPositivePercent are set separately, and nothing here derives the flag from
        /// the sign, so the producer must keep them in step.
        /// </summary>
        [HighlightedMember] public decimal? DayRevenuePercent { get; set; }
        [HighlightedMember] public bool DayRevenueIsPositivePercent { get; set; }
        [HighlightedMember] public decimal? DayCurrentCost { get; set; }
        [HighlightedMember] public decimal? DayPreviousCost { get; set; }
        [HighlightedMember] public string? WeekRevenueName { get; set; }
        [HighlightedMember] public decimal? WeekRevenueCurrentAmount { get; set; }
        [HighlightedMember] public decimal? WeekRevenuePreviousAmount { get; set; }
        [HighlightedMember] public decimal? WeekRevenuePercent { get; set; }
        [HighlightedMember] public bool WeekRevenueIsPositivePercent { get; set; }
        [HighlightedMember] public decimal? WeekCurrentCost { get; set; }
        [HighlightedMember] public decimal? WeekPreviousCost { get; set; }
        [HighlightedMember] public string? MonthRevenueName { get; set; }
        [HighlightedMember] public decimal? MonthRevenueCurrentAmount { get; set; }
        [HighlightedMember] public decimal? MonthRevenuePreviousAmount { get; set; }
        [HighlightedMember] public decimal? MonthRevenuePercent { get; set; }
        [HighlightedMember] public bool MonthRevenueIsPositivePercent { get; set; }
        [HighlightedMember] public decimal? MonthCurrentCost { get; set; }
        [HighlightedMember] public decimal? MonthPreviousCost { get; set; }
        [HighlightedMember] public string? QuarterRevenueName { get; set; }
        [HighlightedMember] public decimal? QuarterRevenueCurrentAmount { get; set; }
        [HighlightedMember] public decimal? QuarterRevenuePreviousAmount { get; set; }
        [HighlightedMember] public decimal? QuarterRevenuePercent { get; set; }
        [HighlightedMember] public bool QuarterRevenueIsPositivePercent { get; set; }
        [HighlightedMember] public decimal? QuarterCurrentCost { get; set; }
        [HighlightedMember] public decimal? QuarterPreviousCost { get; set; }
        [HighlightedMember] public string? YearRevenueName { get; set; }
        [HighlightedMember] public decimal? YearRevenueCurrentAmount { get; set; }
        [HighlightedMember] public decimal? YearRevenuePreviousAmount { get; set; }
        [HighlightedMember] public decimal? YearRevenuePercent { get; set; }
        [HighlightedMember] public bool YearRevenueIsPositivePercent { get; set; }
        [HighlightedMember] public decimal? YearCurrentCost { get; set; }
        [HighlightedMember] public decimal? YearPreviousCost { get; set; }
        #endregion

        #region Daily Order Stats Report
        /// <summary>
        /// Two lists of order stats items, split by draft and open status; both start as null.
        /// </summary>
        [HighlightedMember] public IList<DashboardOrderStatsItemDto> DraftSalesOrders { get; set; }
        [HighlightedMember] public IList<DashboardOrderStatsItemDto> OpenSalesOrders { get; set; }
        /// <summary>
        /// Current and Previous each hold four counts, stored as decimal?: created and shipped, for
        /// today and for the last three days.
        /// </summary>
        [HighlightedMember] public decimal? StatsCurrentCreatedToday { get; set; }
        [HighlightedMember] public decimal? StatsCurrentCreatedLastThreeDays { get; set; }
        [HighlightedMember] public decimal? StatsCurrentShippedToday { get; set; }
        [HighlightedMember] public decimal? StatsCurrentShippedLastThreeDays { get; set; }
        [HighlightedMember] public decimal? StatsPreviousCreatedToday { get; set; }
        [HighlightedMember] public decimal? StatsPreviousCreatedLastThreeDays { get; set; }
        [HighlightedMember] public decimal? StatsPreviousShippedToday { get; set; }
        [HighlightedMember] public decimal? StatsPreviousShippedLastThreeDays { get; set; }
        #endregion

        #region AR Summary Report
        /// <summary>
        /// This is nullable, so layouts bound to its members must handle a row without it.
        /// </summary>
        [HighlightedMember] public ARSummaryInfoDtoTotals? ArSummaryInfo { get; set; }
        #endregion

        #region Sales By Option Report
        #region Sales By Item Class
        /// <summary>
        /// Each sales-by breakdown pairs a name with a list of item rows. Every breakdown except
        /// Department also has a Hide flag, so Department cannot be hidden through this row.
        /// </summary>
        [HighlightedMember] public string? ItemClassName { get; set; }
        [HighlightedMember] public bool HideItemClass { get; set; }
        [HighlightedMember] public List<SalesDashboardDataSourceItemRow> ItemClassItems { get; set; }
        #endregion

        #region Sales By Department
        [HighlightedMember] public string? DepartmentName { get; set; }
        [HighlightedMember] public List<SalesDashboardDataSourceItemRow> DepartmentItems { get; set; }
        #endregion

        #region Sales By Brand
        [HighlightedMember] public string? BrandName { get; set; }
        [HighlightedMember] public bool HideBrand { get; set; }
        [HighlightedMember] public List<SalesDashboardDataSourceItemRow> BrandItems { get; set; }
        #endregion

        #region Sales By Category
        [HighlightedMember] public string? CategoryName { get; set; }
        [HighlightedMember] public bool HideCategory { get; set; }
        [HighlightedMember] public List<SalesDashboardDataSourceItemRow> CategoryItems { get; set; }
        #endregion

        #region Sales By Color
        [HighlightedMember] public string? ColorName { get; set; }
        [HighlightedMember] public bool HideColors { get; set; }
        [HighlightedMember] public List<SalesDashboardDataSourceItemRow> ColorItems { get; set; }
        #endregion

        #region Sales By Size
        [HighlightedMember] public string? SizeName { get; set; }
        [HighlightedMember] public bool HideSizes { get; set; }
        [HighlightedMember] public List<SalesDashboardDataSourceItemRow> SizeItems { get; set; }
        #endregion
        #endregion

        #region Activity By Worksheet Report
        #region Draft Done SO's
        /// <summary>
        /// Four worksheet groups (draft, processed, sales and payments) each carry a display name,
        /// a sheet name and their item rows.
        /// </summary>
        [HighlightedMember] public string? DailyDraftSalesOrdersName { get; set; }
        [HighlightedMember] public string? DailyDraftSalesOrdersSheetName { get; set; }
        [HighlightedMember] public List<SalesDashboardDataSourceItemRow> DailyDraftSalesOrdersItems { get; set; }
        #endregion

        #region Processed SO's
        [HighlightedMember] public string? DailyProcessedSalesOrdersName { get; set; }
        [HighlightedMember] public string? DailyProcessedSalesOrdersSheetName { get; set; }
        [HighlightedMember] public List<SalesDashboardDataSourceItemRow> DailyProcessedSalesOrdersItems { get; set; }
        #endregion

        #region Sales
        [HighlightedMember] public string? DailySalesName { get; set; }
        [HighlightedMember] public string? DailySalesSheetName { get; set; }
        [HighlightedMember] public List<SalesDashboardDataSourceItemRow> DailySalesItems { get; set; }
        #endregion

        #region Payments
        [HighlightedMember] public string? DailyPaymentsName { get; set; }
        [HighlightedMember] public string? DailyPaymentsSheetName { get; set; }
        [HighlightedMember] public List<SalesDashboardDataSourceItemRow> DailyPaymentsItems { get; set; }
        #endregion
        #endregion

        #region Daily Sales
        [HighlightedMember] public string? PiecesPerUnitName { get; set; }
        #endregion
        /// <summary>
        /// A single row-wide flag; no section has its own cost switch.
        /// </summary>
        [HighlightedMember] public bool ShowCost { get; set; }
        /// <summary>
        /// This is set independently of Date and the item lists, and nothing here clears data when
        /// it is true.
        /// </summary>
        [HighlightedMember] public bool IsEmptyDateRange { get; set; }
    }

    /// <summary>
    /// One line in any of the breakdown or worksheet lists. The same shape serves amount, quantity
    /// and margin data, so fields a list does not use stay null.
    /// </summary>
    [HighlightedClass]
    public class SalesDashboardDataSourceItemRow
    {
        [HighlightedMember] public string? Name { get; set; }
        [HighlightedMember] public DateTime? Date { get; set; }
        [HighlightedMember] public decimal? Amount { get; set; }
        /// <summary>
        /// Percent and GrossMarginPercent are stored as given, not derived from Amount, Qty or
        /// TotalCost.
        /// </summary>
        [HighlightedMember] public decimal? Percent { get; set; }
        [HighlightedMember] public decimal? Qty { get; set; }
        [HighlightedMember] public decimal? TotalCost { get; set; }
        [HighlightedMember] public decimal? GrossMarginPercent { get; set; }
        /// <summary>
        /// Total lines sit in the same lists as ordinary lines, so anything that sums a list must
        /// skip rows with IsTotal or it will count totals twice.
        /// </summary>
        [HighlightedMember] public bool IsTotal { get; set; }
    }
}
