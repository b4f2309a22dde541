namespace OMS.Reports.Customer.CustomersStatements
{
    partial class CustomersStatementsGroupSubReport
    {
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Customer.CustomersStatements.CustomersStatementsGroupSubReport.vsrepx");

            this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.trSummaryWarming = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trSummaryWarming");
            this.CustomersStatementsItemsSubReport = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRSubreport>("CustomersStatementsItemsSubReport");
            this.CustomersStatementsItemsSubReport.ReportSource = new global::OMS.Reports.Customer.CustomersStatements.CustomersStatementsItemsSubReport();
            this.lblCustomerName = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblCustomerName");
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.CustomersStatementsItemsSubReport, this.lblCustomerName });

            this.CustomersStatementsItemsSubReport.BeforePrint += this.CustomersStatementsItemsSubReport_BeforePrint;
            this.lblCustomerName.BeforePrint += this.lblCustomerName_BeforePrint;
        }

        private DevExpress.XtraReports.UI.XRTableRow trSummaryWarming;
        private DevExpress.XtraReports.UI.XRSubreport CustomersStatementsItemsSubReport;
        private DevExpress.XtraReports.UI.XRLabel lblCustomerName;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
    }
}
