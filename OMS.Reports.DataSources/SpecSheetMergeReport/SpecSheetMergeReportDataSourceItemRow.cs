/*
 * Middle level of the spec sheet merge data: one PDF file, identified by id and name, with its
 * overflow text and the list of SpecSheetMergeReportDataSourceImageRow images named in the class
 * attribute.
 */
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.SpecSheetMergeReport
{
    [HighlightedClass(nameof(Items))]
    public class SpecSheetMergeReportDataSourceItemRow
    {
        [HighlightedMember]
        public long? PdfFileId { get; set; }
        
        [HighlightedMember]
        public string PdfFileName { get; set; }
        
        [HighlightedMember]
        public string OverflowText { get; set; }

        [HighlightedMember]
        public List<SpecSheetMergeReportDataSourceImageRow> Items { get; set; }
    }
}
