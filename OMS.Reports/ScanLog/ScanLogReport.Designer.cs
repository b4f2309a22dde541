namespace OMS.Reports.ScanLog;

partial class ScanLogReport
{
    private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
    private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
    private DevExpress.XtraReports.UI.DetailBand Detail;
    private DevExpress.XtraReports.UI.PageFooterBand PageFooter;
    private DevExpress.XtraReports.UI.XRSubreport srHeader;
    private DevExpress.XtraReports.UI.XRSubreport ScanLogSubReport;
    private DevExpress.XtraReports.UI.XRLine line1;
    private DevExpress.XtraReports.UI.XRLabel label1;
    private DevExpress.XtraReports.UI.XRPageInfo lblPageInfo;

    #region Designer generated code
    
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        DevExpress.XtraReports.ReportInitializer e = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.ScanLog.ScanLogReport.vsrepx");
        this.TopMargin = e.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
        this.BottomMargin = e.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
        this.Detail = e.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
        this.PageFooter = e.GetControl<DevExpress.XtraReports.UI.PageFooterBand>("PageFooter");
        this.srHeader = e.GetControl<DevExpress.XtraReports.UI.XRSubreport>("srHeader");
        this.srHeader.ReportSource = new DefaultHeaderLandscapeSubReport();
        this.ScanLogSubReport = e.GetControl<DevExpress.XtraReports.UI.XRSubreport>("ScanLogSubReport");
        this.ScanLogSubReport.ReportSource = new ScanLogItemsSubReport();
        this.line1 = e.GetControl<DevExpress.XtraReports.UI.XRLine>("line1");
        this.label1 = e.GetControl<DevExpress.XtraReports.UI.XRLabel>("label1");
        this.lblPageInfo = e.GetControl<DevExpress.XtraReports.UI.XRPageInfo>("lblPageInfo");
    }

    #endregion
}
