namespace OMS.Reports.Customer.OpenBalance
{
    partial class CustomerOpenBalanceItemsSubReport
    {
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Customer.OpenBalance.CustomerOpenBalanceItemsSubReport.vsrepx");

            this.sbCustomer = reportInitializer.GetControl<DevExpress.XtraReports.UI.SubBand>("sbCustomer");
            this.sbData = reportInitializer.GetControl<DevExpress.XtraReports.UI.SubBand>("sbData");
            this.sbTotals = reportInitializer.GetControl<DevExpress.XtraReports.UI.SubBand>("sbTotals");
            this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.FirstCell = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("FirstCell");
            this.Detail.SubBands.AddRange(new DevExpress.XtraReports.UI.SubBand[] { this.sbCustomer, this.sbData, this.sbTotals });

            this.Detail.BeforePrint += this.Detail_BeforePrint;
            this.FirstCell.BeforePrint += this.FirstCell_BeforePrint;
        }

        private DevExpress.XtraReports.UI.SubBand sbCustomer;
        private DevExpress.XtraReports.UI.SubBand sbData;
        private DevExpress.XtraReports.UI.SubBand sbTotals;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.XRTableCell FirstCell;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
    }
}
