/*
 * Holds one generic record-inventory label row: item text, optional quantity, barcode, company,
 * address and date, together with the label's position in a run.
 */
using DevExpress.DataAccess.ObjectBinding;
using System;

namespace OMS.Reports.DataSources.Label.RecordInventoryLabel
{
    [HighlightedClass]
    public class RecordInventoryGenericLabelDataSourceRow
    {
        [HighlightedMember] public string ItemName { get; set; }
        [HighlightedMember] public string Description { get; set; }
        [HighlightedMember] public decimal? Qty { get; set; }
        [HighlightedMember] public int LabelIndex { get; set; }
        /// <summary>
        /// LabelIndex and LabelsQty are plain ints that default to 0, and nothing checks that the
        /// index stays within the count.
        /// </summary>
        [HighlightedMember] public int LabelsQty { get; set; }
        [HighlightedMember] public string Barcode { get; set; }
        [HighlightedMember] public string CompanyName { get; set; }

        [HighlightedMember] public string ShippingAddress { get; set; }
        [HighlightedMember] public DateTime? Date { get; set; }
    }
}
