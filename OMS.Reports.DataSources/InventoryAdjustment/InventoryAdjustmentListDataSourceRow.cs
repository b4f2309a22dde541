/*
 * Report root for the inventory adjustment list. It holds the item rows together with column and
 * item display settings.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.InventoryAdjustment;

[HighlightedClass]
public class InventoryAdjustmentListDataSourceRow : BaseReportRow
{
    [HighlightedMember]
    public IList<InventoryAdjustmentListDataSourceItemRow> Items { get; set; } = new List<InventoryAdjustmentListDataSourceItemRow>();

    /// <summary>
    /// VisibleColumns and ColumnsToHide both start as empty lists of column names held as strings.
    /// </summary>
    [HighlightedMember]
    public IList<string> VisibleColumns { get; set; } = new List<string>();
    
    [HighlightedMember]
    public IList<string> ColumnsToHide { get; set; } = new List<string>();
    
    [HighlightedMember]
    public bool ShowItems { get; set; }
}
