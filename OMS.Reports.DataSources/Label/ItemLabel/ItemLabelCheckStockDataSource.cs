/*
 * Carries the data for a check-stock item label: the company logo through the ICompanyLogo
 * members, item details, the printing date and quantity already formatted as text, and the user
 * and machine recorded on it.
 */
using DevExpress.DataAccess.ObjectBinding;
using System.IO;

namespace OMS.Reports.DataSources.Label.ItemLabel;

[HighlightedClass]
public class ItemLabelCheckStockDataSource : ICompanyLogo
{    
    [HighlightedMember]
    public long? CompanyLogoFileId { get; set; }
    [HighlightedMember]
    public Stream? CompanyLogoStream { get; set; }
    /// <summary>
    /// Stored as a string, so the date format is fixed by whoever fills it rather than by the
    /// report.
    /// </summary>
    [HighlightedMember]
    public string PrintingDate { get; set; }
    [HighlightedMember]
    public string ItemName { get; set; }
    [HighlightedMember]
    public string SkuNumber { get; set; }
    [HighlightedMember]
    public string Description { get; set; }
    [HighlightedMember]
    public string Barcode { get; set; }
    [HighlightedMember]
    public string QtyWithUom { get; set; }
    [HighlightedMember]
    public string UserName { get; set; }
    [HighlightedMember]
    public string MachineNumber { get; set; }
}
