#pragma warning disable 1591
namespace OMS.Reports.Subreports {
    using DevExpress.XtraReports.UI;
    
    
    /// <summary>
    /// Summary description for OrderNotesSubReport
    /// </summary>
    public partial class OrderNotesSubReport : DevExpress.XtraReports.UI.XtraReport {
        private void InitializeComponent() {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Subreports.OrderNotesSubReport.repx");
            this.topMarginBand1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("topMarginBand1");
            this.detailBand1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("detailBand1");
            this.bottomMarginBand1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("bottomMarginBand1");
            this.GroupFooter1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.GroupFooterBand>("GroupFooter1");
            this.xrOrderNoteName = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRRichText>("xrOrderNoteName");
            this.xrOrderNoteText = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRRichText>("xrOrderNoteText");
            this.xrLine3 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLine>("xrLine3");
            this.objectDataSource1 = reportInitializer.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
        }
        private DevExpress.XtraReports.UI.TopMarginBand topMarginBand1;
        private DevExpress.XtraReports.UI.DetailBand detailBand1;
        private DevExpress.XtraReports.UI.BottomMarginBand bottomMarginBand1;
        private DevExpress.XtraReports.UI.GroupFooterBand GroupFooter1;
        private DevExpress.XtraReports.UI.XRRichText xrOrderNoteName;
        private DevExpress.XtraReports.UI.XRRichText xrOrderNoteText;
        private DevExpress.XtraReports.UI.XRLine xrLine3;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;
    }
}
#pragma warning restore 1591
