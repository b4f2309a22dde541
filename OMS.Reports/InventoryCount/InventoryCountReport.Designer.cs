namespace OMS.Reports.InventoryCount {
    
    using DevExpress.XtraReports.UI;
    
    /// <summary>
    /// InventoryCountReport
    /// </summary>
    public partial class InventoryCountReport : DevExpress.XtraReports.UI.XtraReport {
        
        private DevExpress.XtraReports.UI.TopMarginBand topMarginBand1;
        private DevExpress.XtraReports.UI.DetailBand detailBand1;
        private DevExpress.XtraReports.UI.BottomMarginBand bottomMarginBand1;
        private DevExpress.XtraReports.UI.PageFooterBand PageFooter;
        private DevExpress.XtraReports.UI.SubBand SubBand1;
        private DevExpress.XtraReports.UI.SubBand SubBand2;
        private DevExpress.XtraReports.UI.SubBand SubBand3;
        private DevExpress.XtraReports.UI.XRLine xrLine4;
        private DevExpress.XtraReports.UI.XRTable tAddress;
        private DevExpress.XtraReports.UI.XRLabel lblInventoryCountNumber;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow8;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow9;
        private DevExpress.XtraReports.UI.XRTableCell tcDateTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcStoreTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcDateValue;
        private DevExpress.XtraReports.UI.XRTableCell tcStoreValue;
        private DevExpress.XtraReports.UI.XRSubreport InventoryCountSubReport;
        private DevExpress.XtraReports.UI.XRPageInfo lblPageInfo;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource2;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;
        private DevExpress.XtraReports.UI.XRSubreport srHeader;
        
        /// <summary>
        /// Required method for designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            var e = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.InventoryCount.InventoryCountReport.repx");
            topMarginBand1 = e.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("topMarginBand1");
            detailBand1 = e.GetControl<DevExpress.XtraReports.UI.DetailBand>("detailBand1");
            bottomMarginBand1 = e.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("bottomMarginBand1");
            PageFooter = e.GetControl<DevExpress.XtraReports.UI.PageFooterBand>("PageFooter");
            SubBand1 = e.GetControl<DevExpress.XtraReports.UI.SubBand>("SubBand1");
            SubBand2 = e.GetControl<DevExpress.XtraReports.UI.SubBand>("SubBand2");
            SubBand3 = e.GetControl<DevExpress.XtraReports.UI.SubBand>("SubBand3");
            xrLine4 = e.GetControl<DevExpress.XtraReports.UI.XRLine>("xrLine4");
            tAddress = e.GetControl<DevExpress.XtraReports.UI.XRTable>("tAddress");
            lblInventoryCountNumber = e.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblInventoryCountNumber");
            xrTableRow8 = e.GetControl<DevExpress.XtraReports.UI.XRTableRow>("xrTableRow8");
            xrTableRow9 = e.GetControl<DevExpress.XtraReports.UI.XRTableRow>("xrTableRow9");
            tcDateTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcDateTitle");
            tcStoreTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcStoreTitle");
            tcDateValue = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcDateValue");
            tcStoreValue = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcStoreValue");
            InventoryCountSubReport = e.GetControl<DevExpress.XtraReports.UI.XRSubreport>("InventoryCountSubReport");
            this.InventoryCountSubReport.ReportSource = new InventoryCountItemsSubReport();
            lblPageInfo = e.GetControl<DevExpress.XtraReports.UI.XRPageInfo>("lblPageInfo");
            srHeader = e.GetControl<DevExpress.XtraReports.UI.XRSubreport>("srHeader");
            this.srHeader.ReportSource = new DefaultHeaderSubReport();
            objectDataSource2 = e.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource2");
            objectDataSource2.DataSource = typeof(OMS.Reports.DataSources.InventoryCountReport.InventoryCountDataSourceRow);
            objectDataSource1 = e.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
            objectDataSource1.DataSource = typeof(OMS.Reports.DataSources.ItemReceiptReport.ItemReceiptDataSourceRow);
        }
    }
}
