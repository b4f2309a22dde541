namespace OMS.Reports.ShippingSchedule
{
    using System.Linq;

    public class ShippingScheduleAwaitingPOsReport : DevExpress.XtraReports.UI.XtraReport
    {
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.PageFooterBand PageFooter;
        private DevExpress.XtraReports.UI.XRTable tTotals;
        private DevExpress.XtraReports.UI.XRSubreport ItemsListSubReport;
        private DevExpress.XtraReports.UI.XRTableRow trTotals;
        private DevExpress.XtraReports.UI.XRTableCell tcTotalOrders;
        private DevExpress.XtraReports.UI.XRTableCell tcTotalPallets;
        private DevExpress.XtraReports.UI.XRTableCell tcTotalQty;
        private DevExpress.XtraReports.UI.XRTableCell tcTotalQtyOnPOs;
        private DevExpress.XtraReports.UI.XRTableCell tcTotalQtyNotOnPOs;
        private DevExpress.XtraReports.UI.XRTable tInfo;
        private DevExpress.XtraReports.UI.XRTableRow trZone;
        private DevExpress.XtraReports.UI.XRTableCell tcZone;
        private DevExpress.XtraReports.UI.XRLabel lblPrintDate;
        private DevExpress.XtraReports.UI.XRLabel lblZone;
        private DevExpress.XtraReports.UI.XRLabel lblPageInfo;


        public ShippingScheduleAwaitingPOsReport()
        {
            this.InitializeComponent();
        }

        private void ItemsListSubReport_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var subReport = (ShippingScheduleAwaitingPOsItemsSubReport)((DevExpress.XtraReports.UI.XRSubreport)sender).ReportSource;
            var dataSource = this.GetCurrentRow() as DataSources.ShippingSchedule.AwaitingPOs.ShippingScheduleAwaitingPOsZoneDataSource;

            var items = dataSource?.Items?.ToList() ?? [];

            subReport.DataSource = items;
        }

        private void lblPageInfo_PrintOnPage(object sender, DevExpress.XtraReports.UI.PrintOnPageEventArgs e)
        {
            if (this.GetCurrentRow() is not DataSources.ShippingSchedule.AwaitingPOs.ShippingScheduleAwaitingPOsZoneDataSource dataSource ||
                sender is not DevExpress.XtraReports.UI.XRLabel label)
                return;

            label.Text = string.IsNullOrEmpty(dataSource.ZoneName) ?
                $"Without Zone - Page {e.PageIndex + 1} of {e.PageCount}" :
                $"Zone: {dataSource.ZoneName} - Page {e.PageIndex + 1} of {e.PageCount}";
        }

        #region InitializeComponent
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer initializer = new DevExpress.XtraReports.ReportInitializer(this, "JALNOTIA.Reports.ShippingSchedule.ShippingScheduleAwaitingPOsReport.vsrepx");
            this.TopMargin = initializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.BottomMargin = initializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.Detail = initializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.PageHeader = initializer.GetControl<DevExpress.XtraReports.UI.PageHeaderBand>("PageHeader");
            this.PageFooter = initializer.GetControl<DevExpress.XtraReports.UI.PageFooterBand>("PageFooter");
            this.tTotals = initializer.GetControl<DevExpress.XtraReports.UI.XRTable>("tTotals");
            this.ItemsListSubReport = initializer.GetControl<DevExpress.XtraReports.UI.XRSubreport>("ItemsListSubReport");
            this.ItemsListSubReport.ReportSource = new ShippingScheduleAwaitingPOsItemsSubReport();
            this.trTotals = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trTotals");
            this.tcTotalOrders = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcTotalOrders");
            this.tcTotalPallets = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcTotalPallets");
            this.tcTotalQty = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcTotalQty");
            this.tcTotalQtyOnPOs = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcTotalQtyOnPOs");
            this.tcTotalQtyNotOnPOs = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcTotalQtyNotOnPOs");
            this.tInfo = initializer.GetControl<DevExpress.XtraReports.UI.XRTable>("tInfo");
            this.trZone = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trZone");
            this.tcZone = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcZone");
            this.lblPrintDate = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblPrintDate");
            this.lblZone = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblZone");
            this.lblPageInfo = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblPageInfo");
        }
        #endregion


    }

}
