using System.ComponentModel;
using DevExpress.XtraReports.UI;
using OMS.Reports.DataSources.VendorItems;

namespace OMS.Reports.VendorItems;

public partial class VendorItemsReport
{
    /// <summary>
    /// The sub-report lists the items of the current vendor items row.
    /// </summary>
    private void VendorItemsSubReportOnBeforePrint(object sender, CancelEventArgs e)
    {
        var subReport = ((XRSubreport)sender).ReportSource;
        subReport.DataSource = (GetCurrentRow() as VendorItemsDataSourceRow)?.Items;
    }
}
