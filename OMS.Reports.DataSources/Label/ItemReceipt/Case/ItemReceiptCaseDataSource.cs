/*
 * Holds one item-receipt case label row of plain fields for a DevExpress report to bind. The
 * HighlightedClass and HighlightedMember attributes make the type and its properties stand out
 * when a designer picks an object data source.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Label.ItemReceipt.Case
{
    [HighlightedClass]
    public class ItemReceiptCaseDataSource
    {
        [HighlightedMember] public string ItemName { get; set; }
        [HighlightedMember] public string Description { get; set; }
        [HighlightedMember] public decimal Qty { get; set; }
        [HighlightedMember] public decimal QtyInCase { get; set; }
        [HighlightedMember] public decimal TotalCases { get; set; }
        [HighlightedMember] public int Index { get; set; }
        [HighlightedMember] public int OrderIndex { get; set; }
        [HighlightedMember] public decimal TotalCasesPerOrder { get; set; }
    }
}
