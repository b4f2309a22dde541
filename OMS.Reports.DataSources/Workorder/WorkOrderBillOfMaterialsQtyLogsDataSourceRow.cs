/*
 * Wraps the bill of materials quantity log entries as a single report row built on BaseReportRow.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Workorder
{
    [HighlightedClass]
    public class WorkOrderBillOfMaterialsQtyLogsDataSourceRow : BaseReportRow
    {
        [HighlightedMember]
        public WorkOrderBillOfMaterialsQtyLogsItemDataSourceRow[] Items { get; set; }
    }
}
