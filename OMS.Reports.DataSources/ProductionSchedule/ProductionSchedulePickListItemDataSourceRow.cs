/*
 * One production schedule pick-list line. Every field is a string, quantity included, so values
 * reach the report already as text.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.ProductionSchedule;

[HighlightedClass]
public class ProductionSchedulePickListItemDataSourceRow
{
    [HighlightedMember]
    public string ItemName { get; set; }

    [HighlightedMember]
    public string ItemDescription { get; set; }

    [HighlightedMember]
    public string Qty { get; set; }

    [HighlightedMember]
    public string Locations { get; set; }

    [HighlightedMember]
    public string Customers { get; set; }
}
