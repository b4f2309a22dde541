/*
 * Top-level source for the credit list report: report date, item rows, visible column names and
 * flags for showing items and units.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources;

[HighlightedClass]
public class CustomerCreditListDataSourceRow
{
    [HighlightedMember]
    public DateTime CurrentDate { get; set; }
    [HighlightedMember]
    public IList<CustomerCreditListDataSourceItemRow> Items { get; set; }
    [HighlightedMember]
    public IList<string> VisibleColumns { get; set; }
    [HighlightedMember]
    public bool ShowItems { get; set; }
    [HighlightedMember]
    public bool ShowUom { get; set; }
}
