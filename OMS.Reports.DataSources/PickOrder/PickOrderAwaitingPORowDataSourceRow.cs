/*
 * A row of five string cells, Col1 through Col5, each highlighted for the DevExpress data source
 * wizard. Every cell is text, so any numbers must already be formatted before they are stored
 * here.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.PickOrder;

[HighlightedClass]
public class PickOrderAwaitingPORowDataSourceRow
{
    [HighlightedMember]
    public string Col1 { get; set; }

    [HighlightedMember]
    public string Col2 { get; set; }

    [HighlightedMember]
    public string Col3 { get; set; }

    [HighlightedMember]
    public string Col4 { get; set; }

    [HighlightedMember]
    public string Col5 { get; set; }
}
