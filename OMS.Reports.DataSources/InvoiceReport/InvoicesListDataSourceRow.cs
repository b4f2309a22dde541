/*
 * Report root for the invoice list. It holds the item rows in Items along with the column choices
 * and display flags, and both column lists start empty.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.InvoiceReport;

[HighlightedClass]
public class InvoicesListDataSourceRow
{
    /// <summary>
    /// CurrentDate is a non-nullable DateTime, so it holds DateTime.MinValue until it is set.
    /// </summary>
    [HighlightedMember]
    public DateTime CurrentDate { get; set; }
    
    [HighlightedMember]
    public IList<InvoicesListDataSourceItemRow> Items { get; set; } = new List<InvoicesListDataSourceItemRow>();
    
    [HighlightedMember]
    public IList<string> VisibleColumns { get; set; } = new List<string>();
    
    [HighlightedMember]
    public IList<string> ColumnsToHide { get; set; } = new List<string>();
    
    [HighlightedMember]
    public bool ShowCOGAndNet { get; set; }

    [HighlightedMember]
    public bool ShowItems { get; set; }

    /// <summary>
    /// ShowUom is set to false explicitly. ShowCOGAndNet, ShowItems and CanViewTotals also start
    /// false as bool defaults.
    /// </summary>
    [HighlightedMember]
    public bool ShowUom { get; set; } = false;
    
    [HighlightedMember]
    public bool CanViewTotals { get; set; }
}
