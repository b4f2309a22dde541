namespace OMS.Reports.Label.ItemDiscountLabel
{
    partial class ItemDiscountLabelReport_0_75x2_25
    {
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.ItemDiscountLabel.ItemDiscountLabelReport_0_75x2_25.vsrepx");

            this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.lblDescription = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblDescription");
            this.lblRegPrice = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblRegPrice");
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.lblDescription, this.lblRegPrice });

            this.lblDescription.BeforePrint += this.lblDescription_BeforePrint;
            this.lblRegPrice.BeforePrint += this.lblRegPrice_BeforePrint;
        }

        private DevExpress.XtraReports.UI.XRLabel lblDescription;
        private DevExpress.XtraReports.UI.XRLabel lblRegPrice;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
    }
}
