/*
 * A check-list line for the pick order report: item name, description, lot, two nullable
 * quantities, a unit of measure and a case-grouping flag.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.PickOrder;

[HighlightedClass]
public class PickOrderCheckListDataSourceItemRow
{
    [HighlightedMember]
    public string ItemName { get; set; }

    [HighlightedMember]
    public string ItemDescription { get; set; }

    [HighlightedMember]
    public string LotNumber { get; set; }

    /// <summary>
    /// Qty and CasesQty are separate nullable values. Either one can be missing, and nothing in
    /// this class keeps the two consistent.
    /// </summary>
    [HighlightedMember]
    public decimal? Qty { get; set; }

    [HighlightedMember]
    public decimal? CasesQty { get; set; }

    [HighlightedMember]
    public string Uom { get; set; }

    [HighlightedMember]
    public bool GroupedByCases { get; set; }
}
