/*
 * Prints a sales dashboard from one SalesDashboardDataSourceRow: aging and stats tables, revenue
 * blocks for day, week, month, quarter and year, and a series of subreports for orders, sales
 * breakdowns and daily figures. InitializeComponent looks up every control by name in an embedded
 * layout and gives each subreport its own fresh report instance. OnBeforePrint then reads the
 * first row of DataSource to hide cost labels and empty sections and to colour the percent labels.
 * Each subreport's BeforePrint handler reads the current row, copies one of its collections,
 * appends a total row for the item sections, and sets titles and display flags on the subreport.
 */
namespace OMS.Reports.Dashboard
{
    using DevExpress.DataAccess.ObjectBinding;
    using DevExpress.XtraReports;
    using DevExpress.XtraReports.UI;
    using OMS.Models.Shared.Dashboard.BlockModels;
    using OMS.Reports.Core.Extensions;
    using OMS.Reports.DataSources;
    using OMS.Reports.DataSources.Dashboard;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;

    /// <summary>
    /// Code in this class touches only the cost and percent labels, the sub-bands, the subreports
    /// and the header. All other fields are assigned in InitializeComponent and are not otherwise
    /// used here.
    /// </summary>
    public class SalesDashboardReport : XtraReport
    {
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private PageHeaderBand PageHeader;
        /// <summary>
        /// Both order subreports get a SalesDashboardOrdersInfoSubReport. Their handlers differ
        /// only in the collection and title they pass. Neither sits in a sub-band that
        /// RemoveEmptyLabels hides.
        /// </summary>
        private XRSubreport OpenSalesOrdersSubReport;
        private XRSubreport DraftSalesOrdersSubReport;
        /// <summary>
        /// The aging summary and stats tables are looked up but never read or written by any method
        /// here, so whatever they print comes from the layout alone.
        /// </summary>
        private XRTable tAgingSummary;
        private XRTable tStats;
        private XRTable tYearRevenue;
        private XRTable tQuarterRevenue;
        private XRTable tMonthRevenue;
        private XRTable tWeekRevenue;
        private XRTable tDayRevenue;
        private XRTableRow trAgingSummaryTitle;
        private XRTableRow trAgingSummaryValue;
        private XRTableCell tcAgingSummaryTitle;
        private XRTableCell tcAgingSummaryValue;
        private XRTable tAgingSummaryInner;
        private XRTableRow trAgingSummaryInnerTitles;
        private XRTableRow trAgingSummaryInnerCurrent;
        private XRTableRow trAgingSummaryInner30;
        private XRTableRow trAgingSummaryInner50;
        private XRTableRow trAgingSummaryInner60;
        private XRTableRow trAgingSummaryInner80;
        private XRTableRow trAgingSummaryInner90;
        private XRTableRow trAgingSummaryInnerOver90;
        private XRTableRow trAgingSummaryInnerTotals;
        private XRTableCell tcAgingSummaryInnerEmpty;
        private XRTableCell tcAgingSummaryInnerCustomersTitle;
        private XRTableCell tcAgingSummaryInnerAmountDueTitle;
        private XRTableCell tcAgingSummaryInnerCurrentTitle;
        private XRTableCell tcAgingSummaryInnerCustomersCurrent;
        private XRTableCell tcAgingSummaryInnerAmountDueCurrent;
        private XRTableCell tcAgingSummaryInner30Title;
        private XRTableCell tcAgingSummaryInnerCustomers30;
        private XRTableCell tcAgingSummaryInnerAmountDue30;
        private XRTableCell tcAgingSummaryInner50Title;
        private XRTableCell tcAgingSummaryInnerCustomers50;
        private XRTableCell tcAgingSummaryInnerAmountDue50;
        private XRTableCell tcAgingSummaryInner60Title;
        private XRTableCell tcAgingSummaryInnerCustomers60;
        private XRTableCell tcAgingSummaryInnerAmountDue60;
        private XRTableCell tcAgingSummaryInner80Title;
        private XRTableCell tcAgingSummaryInnerCustomers80;
        private XRTableCell tcAgingSummaryInnerAmountDue80;
        private XRTableCell tcAgingSummaryInner90Title;
        private XRTableCell tcAgingSummaryInnerCustomers90;
        private XRTableCell tcAgingSummaryInnerAmountDue90;
        private XRTableCell tcAgingSummaryInnerOver90Title;
        private XRTableCell tcAgingSummaryInnerCustomersOver90;
        private XRTableCell tcAgingSummaryInnerAmountDueOver90;
        private XRTableCell tcAgingSummaryInnerTotalTitle;
        private XRTableCell tcAgingSummaryInnerCustomersTotal;
        private XRTableCell tcAgingSummaryInnerAmountDueTotal;
        private XRTableRow trStatsTitle;
        private XRTableRow trStatsValue;
        private XRTableCell tcStatsTitle;
        private XRTableCell tcStatsValue;
        private XRTable tStatsInner;
        private XRTableRow trStatsInnerTitles;
        private XRTableRow trStatsInnerCreatedToday;
        private XRTableRow trStatsInnerCreatedLast3Days;
        private XRTableRow trStatsInnerShippedToday;
        private XRTableRow trStatsInnerShippedLast3Days;
        private XRTableCell tcStatsInnerEmpty;
        private XRTableCell tcStatsInnerCurrentTitle;
        private XRTableCell tcStatsInnerPreviousTitle;
        private XRTableCell tcStatsInnerCreatedTodayTitle;
        private XRTableCell tcStatsInnerCreatedTodayCurrent;
        private XRTableCell tcStatsInnerCreatedTodayPrevious;
        private XRTableCell tcStatsInnerCreatedLast3DaysTitle;
        private XRTableCell tcStatsInnerCreatedLast3DaysCurrent;
        private XRTableCell tcStatsInnerCreatedLast3DaysPrevious;
        private XRTableCell tcStatsInnerShippedTodayTitle;
        private XRTableCell tcStatsInnerShippedTodayCurrent;
        private XRTableCell tcStatsInnerShippedTodayPrevious;
        private XRTableCell tcStatsInnerShippedLast3DaysTitle;
        private XRTableCell tcStatsInnerShippedLast3DaysCurrent;
        private XRTableCell tcStatsInnerShippedLast3DaysPrevious;
        private XRTableRow trYearRevenueTitle;
        private XRTableRow trYearRevenueValue;
        private XRTableCell tcYearRevenueTitle;
        private XRTableCell tcYearRevenueValue;
        /// <summary>
        /// Each revenue period has a current and a previous cost label that RemoveEmptyLabels hides
        /// when ShowCost is false, and a percent label that OnBeforePrint colours.
        /// </summary>
        private XRLabel lblYearRevenueCurrentCost;
        private XRLabel lblYearRevenuePreviousCost;
        private XRLabel lblYearRevenuePercent;
        private XRLabel lblYearRevenuePreviousAmount;
        private XRLabel lblYearRevenueCurrentAmount;
        private XRLabel lblYearRevenueName;
        private XRTableRow trQuarterRevenueTitle;
        private XRTableRow trQuarterRevenueValue;
        private XRTableCell tcQuarterRevenueTitle;
        private XRTableCell tcQuarterRevenueValue;
        private XRLabel lblQuarterRevenueCurrentCost;
        private XRLabel lblQuarterRevenuePreviousCost;
        private XRLabel lblQuarterRevenuePercent;
        private XRLabel lblQuarterRevenuePreviousAmount;
        private XRLabel lblQuarterRevenueCurrentAmount;
        private XRLabel lblQuarterRevenueName;
        private XRTableRow trMonthRevenueTitle;
        /// <summary>
        /// The lookup in InitializeComponent uses this same spelling as its string, and that
        /// string, not the field name, is what must match the layout.
        /// </summary>
        private XRTableRow trMonthRevenueVAlue;
        private XRTableCell tcMonthRevenueTitle;
        private XRTableCell tcMonthRevenueValue;
        private XRLabel lblMonthRevenueCurrentCost;
        private XRLabel lblMonthRevenuePreviousCost;
        private XRLabel lblMonthRevenuePercent;
        private XRLabel lblMonthRevenuePreviousAmount;
        private XRLabel lblMonthRevenueCurrentAmount;
        private XRLabel lblMonthRevenueName;
        private XRTableRow trWeekRevenueTitle;
        private XRTableRow trWeekRevenueValue;
        private XRTableCell tcWeekRevenueTitle;
        private XRTableCell tcWeekRevenueValue;
        private XRLabel lblWeekRevenueCurrentCost;
        private XRLabel lblWeekRevenuePreviousCost;
        private XRLabel lblWeekRevenuePercent;
        private XRLabel lblWeekRevenuePreviousAmount;
        private XRLabel lblWeekRevenueCurrentAmount;
        private XRLabel lblWeekRevenueName;
        private XRTableRow trDayRevenueTitle;
        private XRTableRow trDayRevenueValue;
        private XRTableCell tcDayRevenueTitle;
        private XRTableCell tcDayRevenueValue;
        private XRLabel lblDayRevenuePreviousCost;
        private XRLabel lblDayRevenueCurrentCost;
        private XRLabel lblDayRevenuePercent;
        private XRLabel lblDayRevenuePreviousAmount;
        private XRLabel lblDayRevenueCurrentAmount;
        private XRLabel lblDayRevenueName;
        /// <summary>
        /// These ten sub-bands share names with the ten items subreports declared below.
        /// RemoveEmptyLabels is the only code that hides them.
        /// </summary>
        private SubBand sbSalesByItemClass;
        private SubBand sbSalesByDepartment;
        private SubBand sbSalesByBrand;
        private SubBand sbSalesByCategory;
        private SubBand sbSalesByColor;
        private SubBand sbSalesBySize;
        private SubBand sbDailyDraftSalesOrders;
        private SubBand sbDailyProcessedSalesOrders;
        private SubBand sbDailySales;
        private SubBand sbDailyPayments;
        /// <summary>
        /// Each of these ten gets its own SalesDashboardItemsSubReport instance, so the titles and
        /// flags one handler sets stay in that section.
        /// </summary>
        private XRSubreport SalesByItemClassSubReport;
        private XRSubreport SalesByDepartmentSubReport;
        private XRSubreport SalesByBrandSubReport;
        private XRSubreport SalesByCategorySubReport;
        private XRSubreport SalesByColorSubReport;
        private XRSubreport SalesBySizeSubReport;
        private XRSubreport DailyDraftSalesOrdersSubReport;
        private XRSubreport DailyProcessedSalesOrderSubReport;
        private XRSubreport DailySalesSubReport;
        private XRSubreport DailyPaymentsSubReport;
        /// <summary>
        /// The page header labels, lines and page info are assigned but not changed by code in this
        /// class.
        /// </summary>
        private XRLabel lblTabName;
        private XRLine line2;
        private XRLabel lblDateValue;
        private XRLabel lblDateTitle;
        private XRLine line1;
        private XRPageInfo lblPageInfo;
        /// <summary>
        /// Receives a DefaultHeaderSubReport, whose DataSource is replaced each time
        /// DefaultHeaderSubReport_BeforePrint runs.
        /// </summary>
        private XRSubreport srHeader;
        /// <summary>
        /// Given the row type rather than row instances, so it describes the data shape only. The
        /// rows themselves arrive through the report's DataSource, which OnBeforePrint expects to
        /// be an array of this type.
        /// </summary>
        private ObjectDataSource objectDataSource1;

        /// <summary>
        /// Once the constructor returns, every control field and subreport instance is set, so a
        /// caller only needs to assign DataSource before printing.
        /// </summary>
        public SalesDashboardReport()
        {
            // Must run before any BeforePrint handler, because each handler casts a ReportSource
            // that is assigned only here.
            InitializeComponent();
        }

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            // The base call comes first, and the adjustments below are then applied on top of
            // whatever it leaves in place.
            base.OnBeforePrint(e);
            // Any other DataSource type skips both the hiding and the colouring below, leaving the
            // layout's defaults.
            if (this.DataSource is SalesDashboardDataSourceRow[] d)
            {
                // Only the first row drives the report, so DataSource must hold at least one row;
                // an empty array throws here.
                SalesDashboardDataSourceRow source = d[0];
                // This runs in OnBeforePrint so hidden cost labels and sub-bands are settled
                // before any band is laid out.
                RemoveEmptyLabels(source);

                // Gains print in this colour and losses in the next one across all five revenue
                // periods.
                Color increaseColor = Color.FromArgb(53, 153, 70);
                Color decreaseColor = Color.FromArgb(229, 57, 53);

                // The colour follows the flag alone: when the flag is false, including for a zero
                // change, the percent prints in the decrease colour.
                lblDayRevenuePercent.ForeColor = source.DayRevenueIsPositivePercent ? increaseColor : decreaseColor;
                lblWeekRevenuePercent.ForeColor = source.WeekRevenueIsPositivePercent ? increaseColor : decreaseColor;
                lblMonthRevenuePercent.ForeColor = source.MonthRevenueIsPositivePercent ? increaseColor : decreaseColor;
                lblQuarterRevenuePercent.ForeColor = source.QuarterRevenueIsPositivePercent ? increaseColor : decreaseColor;
                lblYearRevenuePercent.ForeColor = source.YearRevenueIsPositivePercent ? increaseColor : decreaseColor;
            }
        }

        /// <summary>
        /// Each TryHideControls call hides its control when the condition is true. Cost labels
        /// follow ShowCost, and each sales sub-band is hidden when its own Hide flag is set or its
        /// item list is empty.
        /// </summary>
        private void RemoveEmptyLabels(SalesDashboardDataSourceRow source)
        {
            (!source.ShowCost).TryHideControls(lblDayRevenueCurrentCost);
            (!source.ShowCost).TryHideControls(lblDayRevenuePreviousCost);
            (!source.ShowCost).TryHideControls(lblWeekRevenueCurrentCost);
            (!source.ShowCost).TryHideControls(lblWeekRevenuePreviousCost);
            (!source.ShowCost).TryHideControls(lblMonthRevenueCurrentCost);
            (!source.ShowCost).TryHideControls(lblMonthRevenuePreviousCost);
            (!source.ShowCost).TryHideControls(lblQuarterRevenueCurrentCost);
            (!source.ShowCost).TryHideControls(lblQuarterRevenuePreviousCost);
            (!source.ShowCost).TryHideControls(lblYearRevenueCurrentCost);
            (!source.ShowCost).TryHideControls(lblYearRevenuePreviousCost);
            (source.HideItemClass || source.ItemClassItems.Count == 0).TryHideControls(sbSalesByItemClass);
            (source.DepartmentItems.Count == 0).TryHideControls(sbSalesByDepartment);
            (source.HideBrand || source.BrandItems.Count == 0).TryHideControls(sbSalesByBrand);
            (source.HideCategory || source.CategoryItems.Count == 0).TryHideControls(sbSalesByCategory);
            (source.HideColors || source.ColorItems.Count == 0).TryHideControls(sbSalesByColor);
            (source.HideSizes || source.SizeItems.Count == 0).TryHideControls(sbSalesBySize);
            (source.DailyDraftSalesOrdersItems.Count == 0).TryHideControls(sbDailyDraftSalesOrders);
            (source.DailyProcessedSalesOrdersItems.Count == 0).TryHideControls(sbDailyProcessedSalesOrders);
            (source.DailySalesItems.Count == 0).TryHideControls(sbDailySales);
            (source.DailyPaymentsItems.Count == 0).TryHideControls(sbDailyPayments);
        }

        /// <summary>
        /// Runs with srHeader as the sender, so the header's data is rebuilt from whichever row is
        /// current at the moment it prints.
        /// </summary>
        private void DefaultHeaderSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            // The cast relies on InitializeComponent having set srHeader's ReportSource to a
            // DefaultHeaderSubReport; any other source throws here.
            DefaultHeaderSubReport subreport = (DefaultHeaderSubReport)((XRSubreport)sender).ReportSource;
            // When the current row is not a BaseReportRow the header still gets a one-element
            // array, holding null.
            BaseReportRow row = this.GetCurrentRow() as BaseReportRow;
            // The array's element type is BaseReportRow, so the header sees only that base shape
            // of the dashboard row.
            subreport.DataSource = new[] { row };
        }

        /// <summary>
        /// Unlike the item sections, the orders lists get no total row; the subreport receives the
        /// copied list unchanged.
        /// </summary>
        private void DraftSalesOrdersSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var currentRow = GetCurrentRow() as SalesDashboardDataSourceRow;
            // The cast throws if the ReportSource is not the orders subreport type assigned in
            // InitializeComponent.
            var subreport = (SalesDashboardOrdersInfoSubReport)((XRSubreport)sender).ReportSource;

            // A null row or null collection gives the subreport an empty list instead of a null
            // DataSource.
            subreport.DataSource = currentRow?.DraftSalesOrders?.ToList() ?? [];
            subreport.GroupTitle = "Draft Sales Orders";
            // Without a current row, costs stay hidden.
            subreport.ShowCost = currentRow?.ShowCost ?? false;
        }

        /// <summary>
        /// Mirrors DraftSalesOrdersSubReport_BeforePrint, using OpenSalesOrders and its own title.
        /// The same null handling gives an empty list and hidden costs when there is no row.
        /// </summary>
        private void OpenSalesOrdersSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var currentRow = GetCurrentRow() as SalesDashboardDataSourceRow;
            var subreport = (SalesDashboardOrdersInfoSubReport)((XRSubreport)sender).ReportSource;

            subreport.DataSource = currentRow?.OpenSalesOrders?.ToList() ?? [];
            subreport.GroupTitle = "Open Sales Orders";
            subreport.ShowCost = currentRow?.ShowCost ?? false;
        }

        /// <summary>
        /// The six "Sales by" handlers follow one pattern. They copy a collection, add a total row
        /// and bind the result, then set the title from the row's name and pass on ShowCost. For
        /// example, ItemClassItems with amounts 100 and 50 binds a three-row list whose last row is
        /// "Total:" with amount 150.
        /// </summary>
        private void SalesByItemClassSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var currentRow = GetCurrentRow() as SalesDashboardDataSourceRow;
            var subreport = (SalesDashboardItemsSubReport)((XRSubreport)sender).ReportSource;

            // The copy keeps AddTotalRow from adding the total row to the data row's own
            // collection.
            var items = currentRow?.ItemClassItems?.ToList() ?? new List<SalesDashboardDataSourceItemRow>();
            // AddTotalRow runs on the copy, so the row's ItemClassItems still holds two entries
            // after this handler prints.
            AddTotalRow(items);
            subreport.DataSource = items;
            // A null ItemClassName still yields the title "Sales by " followed by nothing.
            subreport.GroupTitle = "Sales by " + currentRow?.ItemClassName;
            // The name column's header uses the same name as the group title, without the "Sales
            // by " prefix; with no row both are null apart from that prefix.
            subreport.NameTitle = currentRow?.ItemClassName;
            subreport.ShowCost = currentRow?.ShowCost ?? false;
        }

        /// <summary>
        /// The handler matches the other breakdowns. RemoveEmptyLabels hides this section only when
        /// its list is empty, since no Hide flag is checked for departments.
        /// </summary>
        private void SalesByDepartmentSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var currentRow = GetCurrentRow() as SalesDashboardDataSourceRow;
            var subreport = (SalesDashboardItemsSubReport)((XRSubreport)sender).ReportSource;

            // Each of these handlers sets DataSource only after adding the total row, so the
            // subreport binds to the list with the total included.
            var items = currentRow?.DepartmentItems?.ToList() ?? [];
            AddTotalRow(items);
            subreport.DataSource = items;
            subreport.GroupTitle = "Sales by " + currentRow?.DepartmentName;
            subreport.NameTitle = currentRow?.DepartmentName;
            subreport.ShowCost = currentRow?.ShowCost ?? false;
        }

        /// <summary>
        /// Besides the shared steps, the brand section also decides whether to show a pieces column
        /// and what to call it.
        /// </summary>
        private void SalesByBrandSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var currentRow = GetCurrentRow() as SalesDashboardDataSourceRow;
            var subreport = (SalesDashboardItemsSubReport)((XRSubreport)sender).ReportSource;

            var items = currentRow?.BrandItems?.ToList() ?? [];
            AddTotalRow(items);
            subreport.DataSource = items;
            subreport.GroupTitle = "Sales by " + currentRow?.BrandName;
            subreport.NameTitle = currentRow?.BrandName;
            subreport.ShowCost = currentRow?.ShowCost ?? false;
            // This runs after AddTotalRow, so the total row is part of the check; a zero or null
            // Qty on every data row leaves the pieces column hidden. Only the brand section sets
            // ShowPieces and PiecesName.
            subreport.ShowPieces = items.Any(x => x.Qty.HasValue && x.Qty != default(decimal));
            // With no current row, or no PiecesPerUnitName, the pieces column header is null.
            subreport.PiecesName = currentRow?.PiecesPerUnitName;
        }

        /// <summary>
        /// Same pattern as the item class handler, driven by CategoryItems and CategoryName.
        /// </summary>
        private void SalesByCategorySubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var currentRow = GetCurrentRow() as SalesDashboardDataSourceRow;
            var subreport = (SalesDashboardItemsSubReport)((XRSubreport)sender).ReportSource;

            var items = currentRow?.CategoryItems?.ToList() ?? [];
            AddTotalRow(items);
            subreport.DataSource = items;
            subreport.GroupTitle = "Sales by " + currentRow?.CategoryName;
            subreport.NameTitle = currentRow?.CategoryName;
            subreport.ShowCost = currentRow?.ShowCost ?? false;
        }

        /// <summary>
        /// Same pattern, driven by ColorItems and ColorName.
        /// </summary>
        private void SalesByColorSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var currentRow = GetCurrentRow() as SalesDashboardDataSourceRow;
            var subreport = (SalesDashboardItemsSubReport)((XRSubreport)sender).ReportSource;

            var items = currentRow?.ColorItems?.ToList() ?? [];
            AddTotalRow(items);
            subreport.DataSource = items;
            subreport.GroupTitle = "Sales by " + currentRow?.ColorName;
            subreport.NameTitle = currentRow?.ColorName;
            subreport.ShowCost = currentRow?.ShowCost ?? false;
        }

        /// <summary>
        /// Same pattern, driven by SizeItems and SizeName.
        /// </summary>
        private void SalesBySizeSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var currentRow = GetCurrentRow() as SalesDashboardDataSourceRow;
            var subreport = (SalesDashboardItemsSubReport)((XRSubreport)sender).ReportSource;

            var items = currentRow?.SizeItems?.ToList() ?? [];
            AddTotalRow(items);
            subreport.DataSource = items;
            subreport.GroupTitle = "Sales by " + currentRow?.SizeName;
            subreport.NameTitle = currentRow?.SizeName;
            subreport.ShowCost = currentRow?.ShowCost ?? false;
        }

        /// <summary>
        /// The four daily handlers share a shape. The group title comes straight from the row
        /// without a "Sales by " prefix, and the name column is headed "Date". This one does not
        /// set ShowCost, so the subreport keeps whatever value it already has.
        /// </summary>
        private void DailyDraftSalesOrdersSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var currentRow = GetCurrentRow() as SalesDashboardDataSourceRow;
            var subreport = (SalesDashboardItemsSubReport)((XRSubreport)sender).ReportSource;

            // An empty or null collection still yields a one-row list holding only the zero total,
            // though RemoveEmptyLabels already hides this sub-band when the row's list is empty.
            var items = currentRow?.DailyDraftSalesOrdersItems?.ToList() ?? [];
            AddTotalRow(items);
            subreport.DataSource = items;
            subreport.GroupTitle = currentRow?.DailyDraftSalesOrdersName;
            subreport.NameTitle = "Date";
            // Daily sections show the Name column as a date and hide the percent column; the total
            // row's Name is still "Total:".
            subreport.DisplayNameAsDate = true;
            subreport.HidePercent = true;
        }

        /// <summary>
        /// Same as the draft daily handler, except that it passes on ShowCost from the row,
        /// defaulting to false.
        /// </summary>
        private void DailyProcessedSalesOrderSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var currentRow = GetCurrentRow() as SalesDashboardDataSourceRow;
            var subreport = (SalesDashboardItemsSubReport)((XRSubreport)sender).ReportSource;

            var items = currentRow?.DailyProcessedSalesOrdersItems?.ToList() ?? [];
            AddTotalRow(items);
            subreport.DataSource = items;
            subreport.GroupTitle = currentRow?.DailyProcessedSalesOrdersName;
            subreport.NameTitle = "Date";
            subreport.DisplayNameAsDate = true;
            subreport.HidePercent = true;
            subreport.ShowCost = currentRow?.ShowCost ?? false;
        }

        /// <summary>
        /// Same shape as the processed daily handler, bound to DailySalesItems with DailySalesName
        /// as the title.
        /// </summary>
        private void DailySalesSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var currentRow = GetCurrentRow() as SalesDashboardDataSourceRow;
            var subreport = (SalesDashboardItemsSubReport)((XRSubreport)sender).ReportSource;

            var items = currentRow?.DailySalesItems?.ToList() ?? [];
            AddTotalRow(items);
            subreport.DataSource = items;
            subreport.GroupTitle = currentRow?.DailySalesName;
            subreport.NameTitle = "Date";
            subreport.DisplayNameAsDate = true;
            subreport.HidePercent = true;
            subreport.ShowCost = currentRow?.ShowCost ?? false;
        }

        /// <summary>
        /// Same daily shape, bound to DailyPaymentsItems, with the payment display switched on.
        /// </summary>
        private void DailyPaymentsSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var currentRow = GetCurrentRow() as SalesDashboardDataSourceRow;
            var subreport = (SalesDashboardItemsSubReport)((XRSubreport)sender).ReportSource;

            var items = currentRow?.DailyPaymentsItems?.ToList() ?? [];
            AddTotalRow(items);
            subreport.DataSource = items;
            subreport.GroupTitle = currentRow?.DailyPaymentsName;
            subreport.NameTitle = "Date";
            subreport.DisplayNameAsDate = true;
            // The payments section is the only one that sets DisplayAsPayment; it leaves ShowCost
            // unset.
            subreport.DisplayAsPayment = true;
            subreport.HidePercent = true;
        }

        /// <summary>
        /// Appends a "Total:" row to the list passed in, so callers hand it a fresh ToList copy and
        /// the row collection itself is never altered. Sum over decimal? skips nulls and returns 0
        /// for an empty list, so amounts 10, null and 5 give 15, and no rows give 0, not null.
        /// Calling it twice on one list would add a second total that also counts the first.
        /// </summary>
        private void AddTotalRow(List<SalesDashboardDataSourceItemRow> items)
        {
            // The selectors read decimal? values, so the nullable Sum overload is used. A list of
            // amounts null and null therefore totals 0, not null.
            decimal? totalAmount = items.Sum(x => x.Amount);
            decimal? totalCost = items.Sum(x => x.TotalCost);
            // This sum feeds the brand check on Qty. If every Qty is null, the total's Qty is 0
            // and the pieces column stays hidden. With Qty 3 and null, the total is 3 and the
            // column shows.
            decimal? totalQty = items.Sum(x => x.Qty);
            // IsTotal marks this row so the subreport can tell it apart from data rows; it always
            // goes last.
            items.Add(new SalesDashboardDataSourceItemRow(){Name = "Total:", Amount = totalAmount, TotalCost = totalCost, Qty = totalQty, IsTotal = true});
        }

        /// <summary>
        /// Each name must match a control or data source in the embedded layout resource. The
        /// ReportSource instances created here are the types the BeforePrint handlers cast to, so
        /// changing one means changing its handler as well.
        /// </summary>
        private void InitializeComponent()
        {
            var initializer = new ReportInitializer(this, "OMS.Reports.Dashboard.SalesDashboardReport.vsrepx");

            TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
            BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
            Detail = initializer.GetControl<DetailBand>("Detail");
            PageHeader = initializer.GetControl<PageHeaderBand>("PageHeader");
            OpenSalesOrdersSubReport = initializer.GetControl<XRSubreport>("OpenSalesOrdersSubReport");
            OpenSalesOrdersSubReport.ReportSource = new SalesDashboardOrdersInfoSubReport();
            DraftSalesOrdersSubReport = initializer.GetControl<XRSubreport>("DraftSalesOrdersSubReport");
            DraftSalesOrdersSubReport.ReportSource = new SalesDashboardOrdersInfoSubReport();
            tAgingSummary = initializer.GetControl<XRTable>("tAgingSummary");
            tStats = initializer.GetControl<XRTable>("tStats");
            tYearRevenue = initializer.GetControl<XRTable>("tYearRevenue");
            tQuarterRevenue = initializer.GetControl<XRTable>("tQuarterRevenue");
            tMonthRevenue = initializer.GetControl<XRTable>("tMonthRevenue");
            tWeekRevenue = initializer.GetControl<XRTable>("tWeekRevenue");
            tDayRevenue = initializer.GetControl<XRTable>("tDayRevenue");
            trAgingSummaryTitle = initializer.GetControl<XRTableRow>("trAgingSummaryTitle");
            trAgingSummaryValue = initializer.GetControl<XRTableRow>("trAgingSummaryValue");
            tcAgingSummaryTitle = initializer.GetControl<XRTableCell>("tcAgingSummaryTitle");
            tcAgingSummaryValue = initializer.GetControl<XRTableCell>("tcAgingSummaryValue");
            tAgingSummaryInner = initializer.GetControl<XRTable>("tAgingSummaryInner");
            trAgingSummaryInnerTitles = initializer.GetControl<XRTableRow>("trAgingSummaryInnerTitles");
            trAgingSummaryInnerCurrent = initializer.GetControl<XRTableRow>("trAgingSummaryInnerCurrent");
            trAgingSummaryInner30 = initializer.GetControl<XRTableRow>("trAgingSummaryInner30");
            trAgingSummaryInner50 = initializer.GetControl<XRTableRow>("trAgingSummaryInner50");
            trAgingSummaryInner60 = initializer.GetControl<XRTableRow>("trAgingSummaryInner60");
            trAgingSummaryInner80 = initializer.GetControl<XRTableRow>("trAgingSummaryInner80");
            trAgingSummaryInner90 = initializer.GetControl<XRTableRow>("trAgingSummaryInner90");
            trAgingSummaryInnerOver90 = initializer.GetControl<XRTableRow>("trAgingSummaryInnerOver90");
            trAgingSummaryInnerTotals = initializer.GetControl<XRTableRow>("trAgingSummaryInnerTotals");
            tcAgingSummaryInnerEmpty = initializer.GetControl<XRTableCell>("tcAgingSummaryInnerEmpty");
            tcAgingSummaryInnerCustomersTitle = initializer.GetControl<XRTableCell>("tcAgingSummaryInnerCustomersTitle");
            tcAgingSummaryInnerAmountDueTitle = initializer.GetControl<XRTableCell>("tcAgingSummaryInnerAmountDueTitle");
            tcAgingSummaryInnerCurrentTitle = initializer.GetControl<XRTableCell>("tcAgingSummaryInnerCurrentTitle");
            tcAgingSummaryInnerCustomersCurrent = initializer.GetControl<XRTableCell>("tcAgingSummaryInnerCustomersCurrent");
            tcAgingSummaryInnerAmountDueCurrent = initializer.GetControl<XRTableCell>("tcAgingSummaryInnerAmountDueCurrent");
            tcAgingSummaryInner30Title = initializer.GetControl<XRTableCell>("tcAgingSummaryInner30Title");
            tcAgingSummaryInnerCustomers30 = initializer.GetControl<XRTableCell>("tcAgingSummaryInnerCustomers30");
            tcAgingSummaryInnerAmountDue30 = initializer.GetControl<XRTableCell>("tcAgingSummaryInnerAmountDue30");
            tcAgingSummaryInner50Title = initializer.GetControl<XRTableCell>("tcAgingSummaryInner50Title");
            tcAgingSummaryInnerCustomers50 = initializer.GetControl<XRTableCell>("tcAgingSummaryInnerCustomers50");
            tcAgingSummaryInnerAmountDue50 = initializer.GetControl<XRTableCell>("tcAgingSummaryInnerAmountDue50");
            tcAgingSummaryInner60Title = initializer.GetControl<XRTableCell>("tcAgingSummaryInner60Title");
            tcAgingSummaryInnerCustomers60 = initializer.GetControl<XRTableCell>("tcAgingSummaryInnerCustomers60");
            tcAgingSummaryInnerAmountDue60 = initializer.GetControl<XRTableCell>("tcAgingSummaryInnerAmountDue60");
            tcAgingSummaryInner80Title = initializer.GetControl<XRTableCell>("tcAgingSummaryInner80Title");
            tcAgingSummaryInnerCustomers80 = initializer.GetControl<XRTableCell>("tcAgingSummaryInnerCustomers80");
            tcAgingSummaryInnerAmountDue80 = initializer.GetControl<XRTableCell>("tcAgingSummaryInnerAmountDue80");
            tcAgingSummaryInner90Title = initializer.GetControl<XRTableCell>("tcAgingSummaryInner90Title");
            tcAgingSummaryInnerCustomers90 = initializer.GetControl<XRTableCell>("tcAgingSummaryInnerCustomers90");
            tcAgingSummaryInnerAmountDue90 = initializer.GetControl<XRTableCell>("tcAgingSummaryInnerAmountDue90");
            tcAgingSummaryInnerOver90Title = initializer.GetControl<XRTableCell>("tcAgingSummaryInnerOver90Title");
            tcAgingSummaryInnerCustomersOver90 = initializer.GetControl<XRTableCell>("tcAgingSummaryInnerCustomersOver90");
            tcAgingSummaryInnerAmountDueOver90 = initializer.GetControl<XRTableCell>("tcAgingSummaryInnerAmountDueOver90");
            tcAgingSummaryInnerTotalTitle = initializer.GetControl<XRTableCell>("tcAgingSummaryInnerTotalTitle");
            tcAgingSummaryInnerCustomersTotal = initializer.GetControl<XRTableCell>("tcAgingSummaryInnerCustomersTotal");
            tcAgingSummaryInnerAmountDueTotal = initializer.GetControl<XRTableCell>("tcAgingSummaryInnerAmountDueTotal");
            trStatsTitle = initializer.GetControl<XRTableRow>("trStatsTitle");
            trStatsValue = initializer.GetControl<XRTableRow>("trStatsValue");
            tcStatsTitle = initializer.GetControl<XRTableCell>("tcStatsTitle");
            tcStatsValue = initializer.GetControl<XRTableCell>("tcStatsValue");
            tStatsInner = initializer.GetControl<XRTable>("tStatsInner");
            trStatsInnerTitles = initializer.GetControl<XRTableRow>("trStatsInnerTitles");
            trStatsInnerCreatedToday = initializer.GetControl<XRTableRow>("trStatsInnerCreatedToday");
            trStatsInnerCreatedLast3Days = initializer.GetControl<XRTableRow>("trStatsInnerCreatedLast3Days");
            trStatsInnerShippedToday = initializer.GetControl<XRTableRow>("trStatsInnerShippedToday");
            trStatsInnerShippedLast3Days = initializer.GetControl<XRTableRow>("trStatsInnerShippedLast3Days");
            tcStatsInnerEmpty = initializer.GetControl<XRTableCell>("tcStatsInnerEmpty");
            tcStatsInnerCurrentTitle = initializer.GetControl<XRTableCell>("tcStatsInnerCurrentTitle");
            tcStatsInnerPreviousTitle = initializer.GetControl<XRTableCell>("tcStatsInnerPreviousTitle");
            tcStatsInnerCreatedTodayTitle = initializer.GetControl<XRTableCell>("tcStatsInnerCreatedTodayTitle");
            tcStatsInnerCreatedTodayCurrent = initializer.GetControl<XRTableCell>("tcStatsInnerCreatedTodayCurrent");
            tcStatsInnerCreatedTodayPrevious = initializer.GetControl<XRTableCell>("tcStatsInnerCreatedTodayPrevious");
            tcStatsInnerCreatedLast3DaysTitle = initializer.GetControl<XRTableCell>("tcStatsInnerCreatedLast3DaysTitle");
            tcStatsInnerCreatedLast3DaysCurrent = initializer.GetControl<XRTableCell>("tcStatsInnerCreatedLast3DaysCurrent");
            tcStatsInnerCreatedLast3DaysPrevious = initializer.GetControl<XRTableCell>("tcStatsInnerCreatedLast3DaysPrevious");
            tcStatsInnerShippedTodayTitle = initializer.GetControl<XRTableCell>("tcStatsInnerShippedTodayTitle");
            tcStatsInnerShippedTodayCurrent = initializer.GetControl<XRTableCell>("tcStatsInnerShippedTodayCurrent");
            tcStatsInnerShippedTodayPrevious = initializer.GetControl<XRTableCell>("tcStatsInnerShippedTodayPrevious");
            tcStatsInnerShippedLast3DaysTitle = initializer.GetControl<XRTableCell>("tcStatsInnerShippedLast3DaysTitle");
            tcStatsInnerShippedLast3DaysCurrent = initializer.GetControl<XRTableCell>("tcStatsInnerShippedLast3DaysCurrent");
            tcStatsInnerShippedLast3DaysPrevious = initializer.GetControl<XRTableCell>("tcStatsInnerShippedLast3DaysPrevious");
            trYearRevenueTitle = initializer.GetControl<XRTableRow>("trYearRevenueTitle");
            trYearRevenueValue = initializer.GetControl<XRTableRow>("trYearRevenueValue");
            tcYearRevenueTitle = initializer.GetControl<XRTableCell>("tcYearRevenueTitle");
            tcYearRevenueValue = initializer.GetControl<XRTableCell>("tcYearRevenueValue");
            lblYearRevenueCurrentCost = initializer.GetControl<XRLabel>("lblYearRevenueCurrentCost");
            lblYearRevenuePreviousCost = initializer.GetControl<XRLabel>("lblYearRevenuePreviousCost");
            lblYearRevenuePercent = initializer.GetControl<XRLabel>("lblYearRevenuePercent");
            lblYearRevenuePreviousAmount = initializer.GetControl<XRLabel>("lblYearRevenuePreviousAmount");
            lblYearRevenueCurrentAmount = initializer.GetControl<XRLabel>("lblYearRevenueCurrentAmount");
            lblYearRevenueName = initializer.GetControl<XRLabel>("lblYearRevenueName");
            trQuarterRevenueTitle = initializer.GetControl<XRTableRow>("trQuarterRevenueTitle");
            trQuarterRevenueValue = initializer.GetControl<XRTableRow>("trQuarterRevenueValue");
            tcQuarterRevenueTitle = initializer.GetControl<XRTableCell>("tcQuarterRevenueTitle");
            tcQuarterRevenueValue = initializer.GetControl<XRTableCell>("tcQuarterRevenueValue");
            lblQuarterRevenueCurrentCost = initializer.GetControl<XRLabel>("lblQuarterRevenueCurrentCost");
            lblQuarterRevenuePreviousCost = initializer.GetControl<XRLabel>("lblQuarterRevenuePreviousCost");
            lblQuarterRevenuePercent = initializer.GetControl<XRLabel>("lblQuarterRevenuePercent");
            lblQuarterRevenuePreviousAmount = initializer.GetControl<XRLabel>("lblQuarterRevenuePreviousAmount");
            lblQuarterRevenueCurrentAmount = initializer.GetControl<XRLabel>("lblQuarterRevenueCurrentAmount");
            lblQuarterRevenueName = initializer.GetControl<XRLabel>("lblQuarterRevenueName");
            trMonthRevenueTitle = initializer.GetControl<XRTableRow>("trMonthRevenueTitle");
            trMonthRevenueVAlue = initializer.GetControl<XRTableRow>("trMonthRevenueVAlue");
            tcMonthRevenueTitle = initializer.GetControl<XRTableCell>("tcMonthRevenueTitle");
            tcMonthRevenueValue = initializer.GetControl<XRTableCell>("tcMonthRevenueValue");
            lblMonthRevenueCurrentCost = initializer.GetControl<XRLabel>("lblMonthRevenueCurrentCost");
            lblMonthRevenuePreviousCost = initializer.GetControl<XRLabel>("lblMonthRevenuePreviousCost");
            lblMonthRevenuePercent = initializer.GetControl<XRLabel>("lblMonthRevenuePercent");
            lblMonthRevenuePreviousAmount = initializer.GetControl<XRLabel>("lblMonthRevenuePreviousAmount");
            lblMonthRevenueCurrentAmount = initializer.GetControl<XRLabel>("lblMonthRevenueCurrentAmount");
            lblMonthRevenueName = initializer.GetControl<XRLabel>("lblMonthRevenueName");
            trWeekRevenueTitle = initializer.GetControl<XRTableRow>("trWeekRevenueTitle");
            trWeekRevenueValue = initializer.GetControl<XRTableRow>("trWeekRevenueValue");
            tcWeekRevenueTitle = initializer.GetControl<XRTableCell>("tcWeekRevenueTitle");
            tcWeekRevenueValue = initializer.GetControl<XRTableCell>("tcWeekRevenueValue");
            lblWeekRevenueCurrentCost = initializer.GetControl<XRLabel>("lblWeekRevenueCurrentCost");
            lblWeekRevenuePreviousCost = initializer.GetControl<XRLabel>("lblWeekRevenuePreviousCost");
            lblWeekRevenuePercent = initializer.GetControl<XRLabel>("lblWeekRevenuePercent");
            lblWeekRevenuePreviousAmount = initializer.GetControl<XRLabel>("lblWeekRevenuePreviousAmount");
            lblWeekRevenueCurrentAmount = initializer.GetControl<XRLabel>("lblWeekRevenueCurrentAmount");
            lblWeekRevenueName = initializer.GetControl<XRLabel>("lblWeekRevenueName");
            trDayRevenueTitle = initializer.GetControl<XRTableRow>("trDayRevenueTitle");
            trDayRevenueValue = initializer.GetControl<XRTableRow>("trDayRevenueValue");
            tcDayRevenueTitle = initializer.GetControl<XRTableCell>("tcDayRevenueTitle");
            tcDayRevenueValue = initializer.GetControl<XRTableCell>("tcDayRevenueValue");
            lblDayRevenuePreviousCost = initializer.GetControl<XRLabel>("lblDayRevenuePreviousCost");
            lblDayRevenueCurrentCost = initializer.GetControl<XRLabel>("lblDayRevenueCurrentCost");
            lblDayRevenuePercent = initializer.GetControl<XRLabel>("lblDayRevenuePercent");
            lblDayRevenuePreviousAmount = initializer.GetControl<XRLabel>("lblDayRevenuePreviousAmount");
            lblDayRevenueCurrentAmount = initializer.GetControl<XRLabel>("lblDayRevenueCurrentAmount");
            lblDayRevenueName = initializer.GetControl<XRLabel>("lblDayRevenueName");
            sbSalesByItemClass = initializer.GetControl<SubBand>("sbSalesByItemClass");
            sbSalesByDepartment = initializer.GetControl<SubBand>("sbSalesByDepartment");
            sbSalesByBrand = initializer.GetControl<SubBand>("sbSalesByBrand");
            sbSalesByCategory = initializer.GetControl<SubBand>("sbSalesByCategory");
            sbSalesByColor = initializer.GetControl<SubBand>("sbSalesByColor");
            sbSalesBySize = initializer.GetControl<SubBand>("sbSalesBySize");
            sbDailyDraftSalesOrders = initializer.GetControl<SubBand>("sbDailyDraftSalesOrders");
            sbDailyProcessedSalesOrders = initializer.GetControl<SubBand>("sbDailyProcessedSalesOrders");
            sbDailySales = initializer.GetControl<SubBand>("sbDailySales");
            sbDailyPayments = initializer.GetControl<SubBand>("sbDailyPayments");
            SalesByItemClassSubReport = initializer.GetControl<XRSubreport>("SalesByItemClassSubReport");
            SalesByItemClassSubReport.ReportSource = new SalesDashboardItemsSubReport();
            SalesByDepartmentSubReport = initializer.GetControl<XRSubreport>("SalesByDepartmentSubReport");
            SalesByDepartmentSubReport.ReportSource = new SalesDashboardItemsSubReport();
            SalesByBrandSubReport = initializer.GetControl<XRSubreport>("SalesByBrandSubReport");
            SalesByBrandSubReport.ReportSource = new SalesDashboardItemsSubReport();
            SalesByCategorySubReport = initializer.GetControl<XRSubreport>("SalesByCategorySubReport");
            SalesByCategorySubReport.ReportSource = new SalesDashboardItemsSubReport();
            SalesByColorSubReport = initializer.GetControl<XRSubreport>("SalesByColorSubReport");
            SalesByColorSubReport.ReportSource = new SalesDashboardItemsSubReport();
            SalesBySizeSubReport = initializer.GetControl<XRSubreport>("SalesBySizeSubReport");
            SalesBySizeSubReport.ReportSource = new SalesDashboardItemsSubReport();
            DailyDraftSalesOrdersSubReport = initializer.GetControl<XRSubreport>("DailyDraftSalesOrdersSubReport");
            DailyDraftSalesOrdersSubReport.ReportSource = new SalesDashboardItemsSubReport();
            DailyProcessedSalesOrderSubReport = initializer.GetControl<XRSubreport>("DailyProcessedSalesOrderSubReport");
            DailyProcessedSalesOrderSubReport.ReportSource = new SalesDashboardItemsSubReport();
            DailySalesSubReport = initializer.GetControl<XRSubreport>("DailySalesSubReport");
            DailySalesSubReport.ReportSource = new SalesDashboardItemsSubReport();
            DailyPaymentsSubReport = initializer.GetControl<XRSubreport>("DailyPaymentsSubReport");
            DailyPaymentsSubReport.ReportSource = new SalesDashboardItemsSubReport();
            lblTabName = initializer.GetControl<XRLabel>("lblTabName");
            line2 = initializer.GetControl<XRLine>("line2");
            lblDateValue = initializer.GetControl<XRLabel>("lblDateValue");
            lblDateTitle = initializer.GetControl<XRLabel>("lblDateTitle");
            line1 = initializer.GetControl<XRLine>("line1");
            lblPageInfo = initializer.GetControl<XRPageInfo>("lblPageInfo");
            srHeader = initializer.GetControl<XRSubreport>("srHeader");
            srHeader.ReportSource = new DefaultHeaderSubReport();
            objectDataSource1 = initializer.GetDataSource<ObjectDataSource>("objectDataSource1");
            objectDataSource1.DataSource = typeof(SalesDashboardDataSourceRow);
        }
    }
}
