namespace OMS.Reports.ShippingRoute
{
    partial class ShippingRouteGroupedByZoneReport
    {
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.ShippingRoute.ShippingRouteGroupedByZoneReport.vsrepx");

            this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.ItemsListSubReport = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRSubreport>("ItemsListSubReport");
            this.ItemsListSubReport.ReportSource = new global::OMS.Reports.ShippingRoute.ShippingRouteGroupedByZoneItemsSubReport();
            this.lblPageInfo = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblPageInfo");
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.ItemsListSubReport, this.lblPageInfo });

            this.ItemsListSubReport.BeforePrint += this.ItemsListSubReport_BeforePrint;
            this.lblPageInfo.PrintOnPage += this.lblPageInfo_PrintOnPage;
        }

        private DevExpress.XtraReports.UI.XRSubreport ItemsListSubReport;
        private DevExpress.XtraReports.UI.XRLabel lblPageInfo;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
    }
}
