/*
 * The summary row of a simplified purchase report. It holds date, number, vendor, totals, item
 * lines, order notes and creator on top of BaseReportRow.
 */
using System;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.PurchaseOrderReport;

[HighlightedClass]
public class SimplifiedPurchaseDataSourceRow : BaseReportRow
{
    [HighlightedMember]
    public DateTime? Date { get; set; }

    [HighlightedMember]
    public string PurchaseNumber { get; set; }

    [HighlightedMember]
    public string VendorName { get; set; }

    /// <summary>
    /// TotalQty and TotalSku are set by the caller, and the class never sums them from Items.
    /// </summary>
    [HighlightedMember]
    public decimal TotalQty { get; set; }

    [HighlightedMember]
    public decimal TotalSku { get; set; }

    [HighlightedMember]
    public SimplifiedPurchaseItemDataSourceRow[] Items { get; set; }

    [HighlightedMember]
    public OrderNoteReportRow[] OrderNotes { get; set; }

    [HighlightedMember]
    public string CreatedBy { get; set; }

    /// <summary>
    /// Returns PurchaseNumber as the text form of the row, so the result is null when no number has
    /// been set.
    /// </summary>
    public override string ToString()
    {
        return PurchaseNumber;
    }
}
