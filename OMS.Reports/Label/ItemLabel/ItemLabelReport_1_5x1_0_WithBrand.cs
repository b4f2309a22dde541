/*
 * Builds a DevExpress label report whose bands, text labels and barcode are looked up by name from
 * the ItemLabelReport_1_5x1_0_WithBrand.repx layout when the constructor runs InitializeComponent.
 * Compared with the plain layouts it adds label1, and no data source is set up here.
 */
#pragma warning disable 1591

namespace OMS.Reports.Label.ItemLabel {
    
    
    /// <summary>
    /// Summary description for ItemLabelReport_1_5x1_0_WithBrand
    /// </summary>
    public partial class ItemLabelReport_1_5x1_0_WithBrand : DevExpress.XtraReports.UI.XtraReport {
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.XRLabel label1;
        private DevExpress.XtraReports.UI.XRBarCode xrBarCode;
        private DevExpress.XtraReports.UI.XRLabel lblBarcodeNumber;
        private DevExpress.XtraReports.UI.XRLabel lblDescription;
        private DevExpress.XtraReports.UI.XRLabel lblAmount;

        public ItemLabelReport_1_5x1_0_WithBrand() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Each string must match a control name in the .repx layout, since the fields are filled
        /// by that lookup; the band names here are TopMargin, BottomMargin and Detail.
        /// </summary>
        private void InitializeComponent() {
            DevExpress.XtraReports.ReportInitializer resources = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.ItemLabel.ItemLabelReport_1_5x1_0_WithBrand.repx");
            this.TopMargin = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.BottomMargin = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.Detail = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.label1 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("label1");
            this.xrBarCode = resources.GetControl<DevExpress.XtraReports.UI.XRBarCode>("xrBarCode");
            this.lblBarcodeNumber = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblBarcodeNumber");
            this.lblDescription = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblDescription");
            this.lblAmount = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblAmount");
        }
    }
}

#pragma warning restore 1591
