/*
 * Holds the text and numbers for a case barcode label: the item name, description and barcode,
 * plus two named pack counts, pieces per unit and units per case, each of which may be null.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Label.Case;

[HighlightedClass]
public class CaseBarcodeDataSource
{
    [HighlightedMember]
    public string ItemName { get; set; }
    [HighlightedMember]
    public string Description { get; set; }
    [HighlightedMember]
    public string Barcode { get; set; }
    [HighlightedMember]
    public string PiecePerUnitName { get; set; }
    [HighlightedMember]
    public decimal? PiecePerUnit { get; set; }
    [HighlightedMember]
    public string UnitPerCaseName { get; set; }
    [HighlightedMember]
    public decimal? UnitPerCase { get; set; }
}
