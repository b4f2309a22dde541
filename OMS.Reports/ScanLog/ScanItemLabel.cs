/*
 * Label report whose constructor only loads its designer layout and object data source.
 */
using DevExpress.XtraReports.UI;

namespace OMS.Reports.ScanLog;

public partial class ScanItemLabel : XtraReport
{
    public ScanItemLabel()
    {
        InitializeComponent();
    }
}
