/*
 * Report root for an inventory count. It adds a number, a date, count scope text and a store to
 * the base row. Items starts as an empty array, so a count with no lines binds to zero rows.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.InventoryCountReport;

[HighlightedClass]
public class InventoryCountDataSourceRow : BaseReportRow
{
    [HighlightedMember]
    public string? Number { get; set; }

    [HighlightedMember]
    public DateTime? Date { get; set; }

    [HighlightedMember]
    public string? CountForLine { get; set; }

    [HighlightedMember]
    public string? Store { get; set; }

    [HighlightedMember]
    public InventoryCountDataSourceItemRow[] Items { get; set; } = [];
}
