namespace OMS.Reports.Customer.OpenBalance
{
    partial class CustomerOpenBalanceReport
    {
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Customer.OpenBalance.CustomerOpenBalanceReport.vsrepx");

            this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.ItemsSubReport = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRSubreport>("ItemsSubReport");
            this.ItemsSubReport.ReportSource = new global::OMS.Reports.Customer.OpenBalance.CustomerOpenBalanceItemsSubReport();
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.ItemsSubReport });

            this.ItemsSubReport.BeforePrint += this.ItemsSubReport_BeforePrint;
        }

        private DevExpress.XtraReports.UI.XRSubreport ItemsSubReport;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
    }
}
