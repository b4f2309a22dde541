namespace OMS.Reports
{
    public partial class BarcodeReport : DevExpress.XtraReports.UI.XtraReport
    {
    }
}
