namespace OMS.Reports.SaleOrder;

partial class SaleOrderCustomerQuestionsSubReport
{
    private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
    private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
    private DevExpress.XtraReports.UI.DetailBand Detail;
    private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader1;
    private DevExpress.XtraReports.UI.XRLabel lblQuestionsToCustomerTitle;
    private DevExpress.XtraReports.UI.XRTable tCustomerQuestion;
    private DevExpress.XtraReports.UI.XRTableRow trCustomerQuestion;
    private DevExpress.XtraReports.UI.XRTableCell tcCustomerQuestion;
    private DevExpress.XtraReports.UI.XRTableCell tcCustomerAnswer;
    private DevExpress.XtraReports.UI.XRTableRow tableRow2;
    private DevExpress.XtraReports.UI.XRTableCell tableCell3;

    #region Designer generated code
    
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        DevExpress.XtraReports.ReportInitializer e = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.SaleOrder.SaleOrderCustomerQuestionsSubReport.vsrepx");
        this.TopMargin = e.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
        this.BottomMargin = e.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
        this.Detail = e.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
        this.GroupHeader1 = e.GetControl<DevExpress.XtraReports.UI.GroupHeaderBand>("GroupHeader1");
        this.lblQuestionsToCustomerTitle = e.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblQuestionsToCustomerTitle");
        this.tCustomerQuestion = e.GetControl<DevExpress.XtraReports.UI.XRTable>("tCustomerQuestion");
        this.trCustomerQuestion = e.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trCustomerQuestion");
        this.tcCustomerQuestion = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcCustomerQuestion");
        this.tcCustomerAnswer = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcCustomerAnswer");
        this.tableRow2 = e.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow2");
        this.tableCell3 = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell3");
    }

    #endregion
}
