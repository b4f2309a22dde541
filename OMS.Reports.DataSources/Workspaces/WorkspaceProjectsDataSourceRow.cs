/*
 * Wraps the workspace project lines as one report row, whose Items list feeds the report's detail
 * rows.
 */
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;


namespace OMS.Reports.DataSources.Workspaces
{
    [HighlightedClass]
    public class WorkspaceProjectsDataSourceRow
    {
	    [HighlightedMember]
	    public IList<WorkspaceProjectsDataSourceItemRow> Items { get; set; }
    }
}
