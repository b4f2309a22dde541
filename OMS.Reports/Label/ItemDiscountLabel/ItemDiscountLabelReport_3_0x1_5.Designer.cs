namespace OMS.Reports.Label.ItemDiscountLabel
{
    partial class ItemDiscountLabelReport_3_0x1_5
    {
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.ItemDiscountLabel.ItemDiscountLabelReport_3_0x1_5.vsrepx");

            this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.lblRegPrice = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblRegPrice");
            this.lblDescription = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblDescription");
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.lblRegPrice, this.lblDescription });

            this.lblRegPrice.BeforePrint += this.lblRegPrice_BeforePrint;
            this.lblDescription.BeforePrint += this.lblDescription_BeforePrint;
        }

        private DevExpress.XtraReports.UI.XRLabel lblRegPrice;
        private DevExpress.XtraReports.UI.XRLabel lblDescription;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
    }
}
