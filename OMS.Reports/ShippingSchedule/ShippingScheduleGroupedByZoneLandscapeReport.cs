/*
 * Prints the landscape shipping schedule, one detail record per
 * ShippingScheduleGroupedByZoneListDataSourceRow group. Each group's items print through an
 * embedded items sub-report. InitializeComponent loads the layout by control name and creates the
 * sub-report instance. Before the sub-report control prints, the handler hands it the current
 * group's names and items, and the page-info label shows the group's zone with the page number.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using OMS.Reports.DataSources.ShippingSchedule.GroupedByZone;

#endregion

namespace OMS.Reports.ShippingSchedule
{
    public class ShippingScheduleGroupedByZoneLandscapeReport : DevExpress.XtraReports.UI.XtraReport
    {
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private PageHeaderBand PageHeader;
        private PageFooterBand PageFooter;
        private XRTable tTotals;
        private XRSubreport ItemsListSubReport;
        private XRTableRow trTotals;
        private XRTableCell tcTotalOrders;
        private XRTableCell tcTotalPallets;
        private XRTableCell tcTotalQty;
        private XRTable tInfo;
        private XRTableRow trZone;
        private XRTableCell tcZone;
        private XRLabel lblPrintDate;
        private XRLabel lblZone;
        private XRLabel lblPageInfo;

        public ShippingScheduleGroupedByZoneLandscapeReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cast assumes ReportSource is still the landscape sub-report created in
        /// InitializeComponent; any other type throws. With no current group row or null Items,
        /// DataSource becomes an empty list and the names become null, so no item lines print.
        /// </summary>
        private void ItemsListSubReport_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var subReport = ((ShippingScheduleGroupedByZoneItemsLandscapeSubReport)((XRSubreport)sender).ReportSource);
            var itemsListData   = (this.GetCurrentRow() as ShippingScheduleGroupedByZoneListDataSourceRow)?.Items?.ToList() ?? new List<ShippingScheduleGroupedByZoneListDataSourceItemRow>();
            var rootDataSource = this.GetCurrentRow() as ShippingScheduleGroupedByZoneListDataSourceRow;

            subReport.CarrierName = rootDataSource?.CarrierName;
            subReport.ShipToLineOneName = rootDataSource?.ShipToLineOneName;
            subReport.ShipToLineTwoName = rootDataSource?.ShipToLineTwoName;
            subReport.DataSource = itemsListData;
        }

        /// <summary>
        /// Leaves the label untouched when the current row is not a group row.
        /// </summary>
        private void lblPageInfo_PrintOnPage(object sender, PrintOnPageEventArgs e)
        {
            var row = this.GetCurrentRow() as ShippingScheduleGroupedByZoneListDataSourceRow;
            var label = sender as XRLabel;
            if (row == null || label == null)
            {
                return;
            }

            // PageIndex is zero-based, so PageIndex 0 with PageCount 3 gives "Zone: North - Page 1
            // of 3", or "Without Zone - Page 1 of 3" when ZoneName is null or empty.
            label.Text = string.IsNullOrEmpty(row.ZoneName)
                ? $"Without Zone - Page {e.PageIndex + 1} of {e.PageCount}"
                : $"Zone: {row.ZoneName} - Page {e.PageIndex + 1} of {e.PageCount}";
        }

        private void InitializeComponent()
        {
            var initializer = new ReportInitializer(this, "OMS.Reports.ShippingSchedule.ShippingScheduleGroupedByZoneLandscapeReport.vsrepx");
            this.TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
            this.BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
            this.Detail = initializer.GetControl<DetailBand>("Detail");
            this.PageHeader = initializer.GetControl<PageHeaderBand>("PageHeader");
            this.PageFooter = initializer.GetControl<PageFooterBand>("PageFooter");
            this.tTotals = initializer.GetControl<XRTable>("tTotals");
            this.ItemsListSubReport = initializer.GetControl<XRSubreport>("ItemsListSubReport");
            this.ItemsListSubReport.ReportSource = new ShippingScheduleGroupedByZoneItemsLandscapeSubReport();
            this.trTotals = initializer.GetControl<XRTableRow>("trTotals");
            this.tcTotalOrders = initializer.GetControl<XRTableCell>("tcTotalOrders");
            this.tcTotalPallets = initializer.GetControl<XRTableCell>("tcTotalPallets");
            this.tcTotalQty = initializer.GetControl<XRTableCell>("tcTotalQty");
            this.tInfo = initializer.GetControl<XRTable>("tInfo");
            this.trZone = initializer.GetControl<XRTableRow>("trZone");
            this.tcZone = initializer.GetControl<XRTableCell>("tcZone");
            this.lblPrintDate = initializer.GetControl<XRLabel>("lblPrintDate");
            this.lblZone = initializer.GetControl<XRLabel>("lblZone");
            this.lblPageInfo = initializer.GetControl<XRLabel>("lblPageInfo");
        }
    }
}
