namespace OMS.Reports.InventoryAdjustment {
    #line 2 "InventoryAdjustmentReport.vs.cs"
    
    #line default
    #line hidden
    
    
    #line 3 "InventoryAdjustmentReport.vs.cs"
    
    #line default
    #line hidden
    
    
    #line 5 "InventoryAdjustmentReport.vs.cs"
    
    #line default
    #line hidden
    
    
    #line 8 "InventoryAdjustmentReport.vs.cs"
    using DevExpress.XtraReports.UI;
    
    #line default
    #line hidden
    
    /// <summary>
    /// InventoryAdjustmentReport class.
    /// </summary>
    public partial class InventoryAdjustmentReport : DevExpress.XtraReports.UI.XtraReport {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        
        private DevExpress.XtraReports.UI.DetailBand Detail;
        
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
        
        private DevExpress.XtraReports.UI.XRSubreport InventoryAdjustmentSubReport;
        
        private DevExpress.XtraReports.UI.XRSubreport srHeader;
        
        private DevExpress.XtraReports.UI.XRPageInfo lblPageInfo;
        
        private DevExpress.XtraReports.UI.XRLine line1;
        
        private DevExpress.XtraReports.UI.XRLabel lblNumber;
        
        /// <summary>
        /// InventoryAdjustmentReport constructor.
        /// </summary>
        public InventoryAdjustmentReport() {
            this.InitializeComponent();
        }
        
        private void DefaultHeaderSubReport_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
            DefaultHeaderSubReport header = ((DefaultHeaderSubReport)((DevExpress.XtraReports.UI.XRSubreport)(sender)).ReportSource);
            var rowSource = this.GetCurrentRow() as OMS.Reports.DataSources.BaseReportRow;
            header.DataSource = new OMS.Reports.DataSources.BaseReportRow[] {
                    rowSource};
        }
        
        /// <summary>
        /// Required method for designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            var e = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.InventoryAdjustment.InventoryAdjustmentReport.vsrepx");
            TopMargin = e.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            BottomMargin = e.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            Detail = e.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            ReportHeader = e.GetControl<DevExpress.XtraReports.UI.ReportHeaderBand>("ReportHeader");
            this.InventoryAdjustmentSubReport = e.GetControl<DevExpress.XtraReports.UI.XRSubreport>("InventoryAdjustmentSubReport");
            this.InventoryAdjustmentSubReport.ReportSource = new InventoryAdjustmentSubReport();
            srHeader = e.GetControl<DevExpress.XtraReports.UI.XRSubreport>("srHeader");
            this.srHeader.ReportSource = new DefaultHeaderSubReport();
            lblPageInfo = e.GetControl<DevExpress.XtraReports.UI.XRPageInfo>("lblPageInfo");
            line1 = e.GetControl<DevExpress.XtraReports.UI.XRLine>("line1");
            lblNumber = e.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblNumber");
        }
    }
}
