/*
 * A line of the web purchase order report. It holds item name, description, ordered and received
 * quantities, cost, amount, unit of measure and a note, plus IsGroupHeader and IsGroupChild flags
 * and a group display mode.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.PurchaseOrderReport.Web;

[HighlightedClass]
public class PurchaseOrderWebDataSourceItemRow
{
    [HighlightedMember]
    public long Id { get; set; }

    [HighlightedMember]
    public string ItemName { get; set; }

    [HighlightedMember]
    public string ItemDescription { get; set; }

    [HighlightedMember]
    public decimal? Qty { get; set; }

    [HighlightedMember]
    public decimal? ReceivedQty { get; set; }

    [HighlightedMember]
    public decimal? ItemCost { get; set; }

    /// <summary>
    /// Amount is stored, not computed. For Qty 3 and ItemCost 2.5 it holds whatever the caller set
    /// rather than 7.5.
    /// </summary>
    [HighlightedMember]
    public decimal? Amount { get; set; }

    [HighlightedMember]
    public bool IsGroupHeader { get; set; }

    [HighlightedMember]
    public bool IsGroupChild { get; set; }

    [HighlightedMember]
    public string UnitOfMeasureName { get; set; }

    /// <summary>
    /// This is a nullable int rather than an enum, and the class attaches no meaning or range to
    /// its values.
    /// </summary>
    [HighlightedMember]
    public int? ShowGroupsItemMode { get; set; }

    [HighlightedMember]
    public string OrderNote { get; set; }
}
