/*
 * Master scan log report that feeds a landscape header subreport and the items subreport from
 * whichever master row is current when each subreport prints.
 */
using System.ComponentModel;
using System.Linq;
using DevExpress.XtraReports.UI;

namespace OMS.Reports.ScanLog;

using OMS.Reports.DataSources;
using OMS.Reports.DataSources.ScanLog;

public partial class ScanLogReport : XtraReport
{
    public ScanLogReport() => InitializeComponent();

    private void DefaultHeaderSubReport_BeforePrint(object sender, CancelEventArgs e)
    {
        DefaultHeaderLandscapeSubReport defaultSubreport = (DefaultHeaderLandscapeSubReport)((XRSubreport)sender).ReportSource;
        BaseReportRow dataSourceRow = GetCurrentRow() as BaseReportRow;
        // If the current row is not a BaseReportRow, the header gets a one-element array holding
        // null.
        defaultSubreport.DataSource = new[] { dataSourceRow };
    }
    
    private void ScanLogItemsSubReport_BeforePrint(object sender, CancelEventArgs e)
    {
        ScanLogItemsSubReport subReport = (ScanLogItemsSubReport)((XRSubreport)sender).ReportSource;
        ScanLogDataSourceRow dataSourceRow = GetCurrentRow() as ScanLogDataSourceRow;
        // A missing row or item list yields an empty list, and the settings fall back to false and
        // a new column selector, so the subreport always has a non-null ColumnSelector to read.
        var items = dataSourceRow?.Items?.ToList() ?? [];

        subReport.UseCases = dataSourceRow?.UseCases ?? false;
        subReport.UsePallets = dataSourceRow?.UsePallets ?? false;
        subReport.UnitsName = dataSourceRow?.UnitsName;
        subReport.ColumnSelector = dataSourceRow?.ColumnSelector ?? new ScanLogColumnSelectorDataSourceRow();
        subReport.DataSource = items;
    }
}
