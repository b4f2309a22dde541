/*
 * Top level of the spec sheet merge report, extending BaseReportRow with a cover PDF id and image
 * stream, order and customer header fields, and the list of SpecSheetMergeReportDataSourceItemRow
 * entries, each holding its own images.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.SpecSheetMergeReport
{
    [HighlightedClass(nameof(Items))]
    public class SpecSheetMergeReportDataSourceRow : BaseReportRow
    {
        [HighlightedMember]
        public long? CoverPdfFileId { get; set; }
        [HighlightedMember]
        public Stream CoverImageStream { get; set; }

        [HighlightedMember]
        public DateTime? Date { get; set; }
        /// <summary>
        /// FormattedDate and FormattedAddress are plain properties, not derived from Date or the
        /// address parts, so the caller must fill them to match.
        /// </summary>
        [HighlightedMember]
        public string FormattedDate { get; set; }
        [HighlightedMember]
        public string OrderNumber { get; set; }
        [HighlightedMember]
        public string CustomerName { get; set; }
        [HighlightedMember]
        public string AddressLine { get; set; }
        [HighlightedMember]
        public string City { get; set; }
        [HighlightedMember]
        public string State { get; set; }
        [HighlightedMember]
        public string Zip { get; set; }
        [HighlightedMember]
        public string FormattedAddress { get; set; }

        [HighlightedMember]
        public List<SpecSheetMergeReportDataSourceItemRow> Items { get; set; }
    }
}
