/*
 * Holds one record-inventory label row with item name, description, optional quantity, barcode and
 * optional date, built on BaseReportRow.
 */
using DevExpress.DataAccess.ObjectBinding;
using System;

namespace OMS.Reports.DataSources.Label.RecordInventoryLabel
{
    [HighlightedClass]
    public class RecordInventoryLabelDataSourceRow : BaseReportRow
    {
        [HighlightedMember] public string ItemName { get; set; }
        [HighlightedMember] public string Description { get; set; }
        [HighlightedMember] public decimal? Qty { get; set; }
        [HighlightedMember] public string Barcode { get; set; }
        [HighlightedMember] public DateTime? Date { get; set; }
    }
}
