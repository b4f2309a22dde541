/*
 * Builds a DevExpress label report whose bands, text labels and barcode are looked up by name from
 * the ItemLabelReport_1_45x0_95.repx layout when the constructor runs InitializeComponent. No data
 * source is set up in this class.
 */
#pragma warning disable 1591

namespace OMS.Reports.Label.ItemLabel {
    
    
    /// <summary>
    /// Summary description for ItemLabelReport_1_45x0_95
    /// </summary>
    public partial class ItemLabelReport_1_45x0_95 : DevExpress.XtraReports.UI.XtraReport {
        private DevExpress.XtraReports.UI.TopMarginBand topMarginBand1;
        private DevExpress.XtraReports.UI.DetailBand detailBand1;
        private DevExpress.XtraReports.UI.BottomMarginBand bottomMarginBand1;
        private DevExpress.XtraReports.UI.XRBarCode xrBarCode;
        private DevExpress.XtraReports.UI.XRLabel lblBarcodeNumber;
        private DevExpress.XtraReports.UI.XRLabel lblDescription;
        private DevExpress.XtraReports.UI.XRLabel lblAmount;

        public ItemLabelReport_1_45x0_95() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Each string must match a control name in the .repx layout, because the fields are filled
        /// by that lookup; renaming a control there means renaming it here.
        /// </summary>
        private void InitializeComponent() {
            DevExpress.XtraReports.ReportInitializer resources = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.ItemLabel.ItemLabelReport_1_45x0_95.repx");
            this.topMarginBand1 = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("topMarginBand1");
            this.detailBand1 = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("detailBand1");
            this.bottomMarginBand1 = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("bottomMarginBand1");
            this.xrBarCode = resources.GetControl<DevExpress.XtraReports.UI.XRBarCode>("xrBarCode");
            this.lblBarcodeNumber = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblBarcodeNumber");
            this.lblDescription = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblDescription");
            this.lblAmount = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblAmount");
        }
    }
}

#pragma warning restore 1591
