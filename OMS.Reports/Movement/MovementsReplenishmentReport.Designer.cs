namespace OMS.Reports.Movement
{
    partial class MovementsReplenishmentReport
    {
        private void InitializeComponent()
        {
            var resources = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Movement.MovementsReplenishmentReport.vsrepx");
            this.TopMargin = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.BottomMargin = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.Detail = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.PageFooter = resources.GetControl<DevExpress.XtraReports.UI.PageFooterBand>("PageFooter");
            this.label2 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("label2");
            this.srHeader = resources.GetControl<DevExpress.XtraReports.UI.XRSubreport>("srHeader");
            this.srHeader.ReportSource = new DefaultHeaderSubReport();
            this.ItemsSubReport = resources.GetControl<DevExpress.XtraReports.UI.XRSubreport>("ItemsSubReport");
            this.ItemsSubReport.ReportSource = new MovementsReplenishmentItemsSubReport();
            this.line1 = resources.GetControl<DevExpress.XtraReports.UI.XRLine>("line1");
            this.label1 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("label1");
            this.lblPageInfo = resources.GetControl<DevExpress.XtraReports.UI.XRPageInfo>("lblPageInfo");
        }

        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.PageFooterBand PageFooter;
        private DevExpress.XtraReports.UI.XRLabel label2;
        private DevExpress.XtraReports.UI.XRSubreport srHeader;
        private DevExpress.XtraReports.UI.XRSubreport ItemsSubReport;
        private DevExpress.XtraReports.UI.XRLine line1;
        private DevExpress.XtraReports.UI.XRLabel label1;
        private DevExpress.XtraReports.UI.XRPageInfo lblPageInfo;
    }
}
