/*
 * Defines the pallets subreport; it only runs InitializeComponent to build its layout.
 */
using DevExpress.XtraReports.UI;

namespace OMS.Reports.BillOfLading;

public partial class BillOfLadingPalletsSubReport : XtraReport
{
    public BillOfLadingPalletsSubReport()
    {
        InitializeComponent();
    }
}
