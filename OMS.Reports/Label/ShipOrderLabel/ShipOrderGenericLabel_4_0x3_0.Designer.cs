namespace OMS.Reports.Label.ShipOrderLabel
{
    partial class ShipOrderGenericLabel_4_0x3_0
    {
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.ShipOrderLabel.ShipOrderGenericLabel_4_0x3_0.vsrepx");

            this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.xrOrderBarCode = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRBarCode>("xrOrderBarCode");
            this.trCustomerPoNumber = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trCustomerPoNumber");
            this.trPhone = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trPhone");
            this.trShippingInstructions = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trShippingInstructions");
            this.trMemo = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trMemo");
            this.trLocationTag = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trLocationTag");
            this.lblPallet = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblPallet");
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.xrOrderBarCode, this.lblPallet });

            this.lblPallet.BeforePrint += this.lblPallet_BeforePrint;
        }

        private DevExpress.XtraReports.UI.XRBarCode xrOrderBarCode;
        private DevExpress.XtraReports.UI.XRTableRow trCustomerPoNumber;
        private DevExpress.XtraReports.UI.XRTableRow trPhone;
        private DevExpress.XtraReports.UI.XRTableRow trShippingInstructions;
        private DevExpress.XtraReports.UI.XRTableRow trMemo;
        private DevExpress.XtraReports.UI.XRTableRow trLocationTag;
        private DevExpress.XtraReports.UI.XRLabel lblPallet;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
    }
}
