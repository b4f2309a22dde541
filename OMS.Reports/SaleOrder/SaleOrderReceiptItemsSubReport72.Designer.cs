namespace OMS.Reports.SaleOrder
{
    partial class SaleOrderReceiptItemsSubReport72
    {
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.SaleOrder.SaleOrderReceiptItemsSubReport72.vsrepx");

            this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.tcPriceValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcPriceValue");
            this.lblDiscountInfo = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblDiscountInfo");
            this.lblBrand = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblBrand");
            this.tcQtyTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcQtyTitle");
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.lblDiscountInfo, this.lblBrand });

            this.lblBrand.BeforePrint += this.lblBrand_BeforePrint;
        }

        private DevExpress.XtraReports.UI.XRTableCell tcPriceValue;
        private DevExpress.XtraReports.UI.XRLabel lblDiscountInfo;
        private DevExpress.XtraReports.UI.XRLabel lblBrand;
        private DevExpress.XtraReports.UI.XRTableCell tcQtyTitle;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
    }
}
