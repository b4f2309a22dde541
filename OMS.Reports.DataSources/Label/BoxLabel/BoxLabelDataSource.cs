/*
 * Carries the data printed on one box label: the item's identity and attributes, the order and
 * document numbers it came from, and the box's quantity and its position in a run of boxes.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Label.BoxLabel;

[HighlightedClass]
public class BoxLabelDataSource
{
    [HighlightedMember]
    public string ItemNumber { get; set; }
    [HighlightedMember]
    public string ItemName { get; set; }
    [HighlightedMember]
    public string ItemDescription { get; set; }
    [HighlightedMember]
    public string Barcode { get; set; }
    [HighlightedMember]
    public string Category { get; set; }
    [HighlightedMember]
    public string Brand { get; set; }
    [HighlightedMember]
    public string ItemClass { get; set; }
    [HighlightedMember]
    public string ParentItem { get; set; }
    [HighlightedMember]
    public string Color { get; set; }
    [HighlightedMember]
    public string Size { get; set; }
    [HighlightedMember]
    public string Material { get; set; }
    [HighlightedMember]
    public string APRNumber { get; set; }
    [HighlightedMember]
    public string PurchaseOrderNumber { get; set; }
    [HighlightedMember]
    public string SourceDocumentNumber { get; set; }
    [HighlightedMember]
    public string Reference { get; set; }
    /// <summary>
    /// BoxQty, BoxNumber, NumberOfBoxes and TotalQty are independent settable values. No member
    /// here checks that the box number lies within the box count or that the box quantities add up
    /// to TotalQty.
    /// </summary>
    [HighlightedMember]
    public decimal BoxQty { get; set; }
    [HighlightedMember]
    public int BoxNumber { get; set; }
    [HighlightedMember]
    public int NumberOfBoxes { get; set; }
    [HighlightedMember]
    public decimal TotalQty { get; set; }
    /// <summary>
    /// Unlike the other quantities this may be null, so a missing default quantity per box stays
    /// distinct from zero.
    /// </summary>
    [HighlightedMember]
    public decimal? DefaultQtyPerBox { get; set; }
}
