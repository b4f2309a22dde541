/*
 * Builds a DevExpress label report whose bands, text labels and barcode are looked up by name from
 * the ItemLabelReport_1_75_x1_0.vsrepx layout when the constructor runs InitializeComponent. Its
 * object data source is typed to the sale order receipt report class.
 */
#pragma warning disable 1591

namespace OMS.Reports.Label.ItemLabel {
    
    
    /// <summary>
    /// Summary description for ItemLabelReport_1_75_x1_0
    /// </summary>
    public partial class ItemLabelReport_1_75_x1_0 : DevExpress.XtraReports.UI.XtraReport {
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.XRBarCode xrBarCode;
        private DevExpress.XtraReports.UI.XRLabel lblBarcodeNumber;
        private DevExpress.XtraReports.UI.XRLabel lblDescription;
        private DevExpress.XtraReports.UI.XRLabel lblAmount;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;

        public ItemLabelReport_1_75_x1_0() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Each string must match a control name in the .vsrepx layout, because the fields are
        /// filled by that lookup; renaming a control there means renaming it here.
        /// </summary>
        private void InitializeComponent() {
            DevExpress.XtraReports.ReportInitializer resources = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.ItemLabel.ItemLabelReport_1_75_x1_0.vsrepx");
            this.TopMargin = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.BottomMargin = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.Detail = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.xrBarCode = resources.GetControl<DevExpress.XtraReports.UI.XRBarCode>("xrBarCode");
            this.lblBarcodeNumber = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblBarcodeNumber");
            this.lblDescription = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblDescription");
            this.lblAmount = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblAmount");
            this.objectDataSource1 = resources.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
            // 
            // objectDataSource1
            // 
            this.objectDataSource1.DataSource = typeof(OMS.Reports.SaleOrder.SaleOrderReceiptReport);
        }
    }
}

#pragma warning restore 1591
