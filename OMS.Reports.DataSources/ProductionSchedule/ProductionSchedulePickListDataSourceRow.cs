/*
 * The top-level row of the production schedule pick list report. It adds only the Items array of
 * line rows on top of BaseReportRow.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.ProductionSchedule;

[HighlightedClass]
public class ProductionSchedulePickListDataSourceRow : BaseReportRow
{
    [HighlightedMember]
    public ProductionSchedulePickListItemDataSourceRow[] Items { get; set; }
}
