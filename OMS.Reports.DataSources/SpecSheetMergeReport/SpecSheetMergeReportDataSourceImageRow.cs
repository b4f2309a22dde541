/*
 * One image stream with its overflow text; unlike the parent rows, the class itself has no
 * HighlightedClass attribute.
 */
using System.IO;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.SpecSheetMergeReport
{
    public class SpecSheetMergeReportDataSourceImageRow
    {
        [HighlightedMember]
        public string OverflowText { get; set; }
        [HighlightedMember]
        public Stream ImageStream { get; set; }
    }
}
