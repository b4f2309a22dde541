/*
 * Workspace projects report whose content is defined by InitializeComponent alone.
 */
namespace OMS.Reports.Workspace;

using DevExpress.XtraReports.UI;
public partial class WorkspaceProjectsReport : DevExpress.XtraReports.UI.XtraReport
{
    public WorkspaceProjectsReport()
        => this.InitializeComponent();
}
