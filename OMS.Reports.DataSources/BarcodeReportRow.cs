/*
 * Holds a barcode string and its description as one bindable report row.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources;

public class BarcodeReportRow
{
    [HighlightedMember]
    public string Barcode { get; set; }
    [HighlightedMember]
    public string Description { get; set; }
}
