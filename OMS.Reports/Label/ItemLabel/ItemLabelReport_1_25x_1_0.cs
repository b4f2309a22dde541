/*
 * Builds a DevExpress label report whose bands, text labels and barcode are looked up by name from
 * the ItemLabelReport_1_25x_1_0.repx layout when the constructor runs InitializeComponent. The
 * object data source is then typed to the item label data source class.
 */
#pragma warning disable 1591

namespace OMS.Reports.Label.ItemLabel {
    
    
    /// <summary>
    /// Summary description for ItemLabelReport_1_25x_1_0
    /// </summary>
    public partial class ItemLabelReport_1_25x_1_0 : DevExpress.XtraReports.UI.XtraReport {
        private DevExpress.XtraReports.UI.TopMarginBand topMarginBand1;
        private DevExpress.XtraReports.UI.DetailBand detailBand1;
        private DevExpress.XtraReports.UI.BottomMarginBand bottomMarginBand1;
        private DevExpress.XtraReports.UI.XRBarCode xrBarCode;
        private DevExpress.XtraReports.UI.XRLabel lblBarcodeNumber;
        private DevExpress.XtraReports.UI.XRLabel lblDescription;
        private DevExpress.XtraReports.UI.XRLabel lblAmount;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;

        public ItemLabelReport_1_25x_1_0() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Fields are filled by name lookup rather than built in code, so each string here must
        /// match a control name in the .repx layout; renaming a control there means renaming it
        /// here too.
        /// </summary>
        private void InitializeComponent() {
            DevExpress.XtraReports.ReportInitializer resources = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.ItemLabel.ItemLabelReport_1_25x_1_0.repx");
            this.topMarginBand1 = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("topMarginBand1");
            this.detailBand1 = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("detailBand1");
            this.bottomMarginBand1 = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("bottomMarginBand1");
            this.xrBarCode = resources.GetControl<DevExpress.XtraReports.UI.XRBarCode>("xrBarCode");
            this.lblBarcodeNumber = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblBarcodeNumber");
            this.lblDescription = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblDescription");
            this.lblAmount = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblAmount");
            this.objectDataSource1 = resources.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
            // 
            // objectDataSource1
            // 
            this.objectDataSource1.DataSource = typeof(OMS.Reports.DataSources.Label.ItemLabel.ItemLabelDataSource);
        }
    }
}

#pragma warning restore 1591
