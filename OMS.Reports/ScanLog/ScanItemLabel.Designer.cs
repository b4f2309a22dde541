namespace OMS.Reports.ScanLog;

partial class ScanItemLabel
{
    private DevExpress.XtraReports.UI.TopMarginBand topMarginBand1;
    private DevExpress.XtraReports.UI.DetailBand detailBand1;
    private DevExpress.XtraReports.UI.BottomMarginBand bottomMarginBand1;
    private DevExpress.XtraReports.UI.XRLabel lblTotalQtyValue;
    private DevExpress.XtraReports.UI.XRLabel lblDescriptionValue;
    private DevExpress.XtraReports.UI.XRLabel lblUpcValue;
    private DevExpress.XtraReports.UI.XRLabel lblNameValue;
    private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;

    #region Designer generated code
    
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        DevExpress.XtraReports.ReportInitializer e = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.ScanLog.ScanItemLabel.repx");
        this.topMarginBand1 = e.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("topMarginBand1");
        this.detailBand1 = e.GetControl<DevExpress.XtraReports.UI.DetailBand>("detailBand1");
        this.bottomMarginBand1 = e.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("bottomMarginBand1");
        this.lblTotalQtyValue = e.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblTotalQtyValue");
        this.lblDescriptionValue = e.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblDescriptionValue");
        this.lblUpcValue = e.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblUpcValue");
        this.lblNameValue = e.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblNameValue");
        this.objectDataSource1 = e.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
        this.objectDataSource1.DataSource = typeof(OMS.Reports.DataSources.ScanLog.ScanLogLabelDataSource);
    }

    #endregion
}
