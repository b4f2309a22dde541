namespace OMS.Reports.Label.ShipOrderLabel
{
    partial class ShipOrderGenericLabel_1_75x1_50
    {
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.ShipOrderLabel.ShipOrderGenericLabel_1_75x1_50.vsrepx");

            this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.lblCustomerName = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblCustomerName");
            this.lblCustomerShipToAddress = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblCustomerShipToAddress");
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.lblCustomerName, this.lblCustomerShipToAddress });

            this.lblCustomerShipToAddress.BeforePrint += this.lblCustomerShipToAddress_BeforePrint;
        }

        private DevExpress.XtraReports.UI.XRLabel lblCustomerName;
        private DevExpress.XtraReports.UI.XRLabel lblCustomerShipToAddress;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
    }
}
