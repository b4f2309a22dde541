/*
 * Builds a DevExpress label report whose bands, barcode and text labels, including label1 and
 * label2, are looked up by name from the ItemLabelReport_2_25x_1_25.vsrepx layout when the
 * constructor runs InitializeComponent. No data source is set up in this class.
 */
#pragma warning disable 1591

namespace OMS.Reports.Label.ItemLabel {
    
    
    /// <summary>
    /// Summary description for ItemLabelReport_2_25x_1_25
    /// </summary>
    public partial class ItemLabelReport_2_25x_1_25 : DevExpress.XtraReports.UI.XtraReport {
        private DevExpress.XtraReports.UI.TopMarginBand topMarginBand1;
        private DevExpress.XtraReports.UI.DetailBand detailBand1;
        private DevExpress.XtraReports.UI.BottomMarginBand bottomMarginBand1;
        private DevExpress.XtraReports.UI.XRLabel label2;
        private DevExpress.XtraReports.UI.XRLabel label1;
        private DevExpress.XtraReports.UI.XRLabel lblBarcodeNumber;
        private DevExpress.XtraReports.UI.XRBarCode xrBarCode;
        private DevExpress.XtraReports.UI.XRLabel lblAmount;
        private DevExpress.XtraReports.UI.XRLabel lblDescription;

        public ItemLabelReport_2_25x_1_25() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Each string must match a control name in the .vsrepx layout, because the fields are
        /// filled by that lookup; a control renamed there must be renamed here too.
        /// </summary>
        private void InitializeComponent() {
            DevExpress.XtraReports.ReportInitializer resources = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.ItemLabel.ItemLabelReport_2_25x_1_25.vsrepx");
            this.topMarginBand1 = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("topMarginBand1");
            this.detailBand1 = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("detailBand1");
            this.bottomMarginBand1 = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("bottomMarginBand1");
            this.label2 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("label2");
            this.label1 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("label1");
            this.lblBarcodeNumber = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblBarcodeNumber");
            this.xrBarCode = resources.GetControl<DevExpress.XtraReports.UI.XRBarCode>("xrBarCode");
            this.lblAmount = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblAmount");
            this.lblDescription = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblDescription");
        }
    }
}

#pragma warning restore 1591
