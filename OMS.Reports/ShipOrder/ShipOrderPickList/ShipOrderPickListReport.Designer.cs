namespace OMS.Reports.ShipOrder.ShipOrderPickList
{
    partial class ShipOrderPickListReport
    {
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.ShipOrder.ShipOrderPickList.ShipOrderPickListReport.vsrepx");

            this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.DefaultHeaderLandscapeSubReport = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRSubreport>("DefaultHeaderLandscapeSubReport");
            this.DefaultHeaderLandscapeSubReport.ReportSource = new global::OMS.Reports.DefaultHeaderLandscapeSubReport();
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.DefaultHeaderLandscapeSubReport });

            this.DefaultHeaderLandscapeSubReport.BeforePrint += this.DefaultHeaderLandscapeSubReport_BeforePrint;
        }

        private DevExpress.XtraReports.UI.XRSubreport DefaultHeaderLandscapeSubReport;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
    }
}
