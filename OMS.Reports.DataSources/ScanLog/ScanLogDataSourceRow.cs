/*
 * Top-level scan log report row that adds mode flags, a units caption, the item rows and one
 * shared column selector to the base report row.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.ScanLog
{
    [HighlightedClass]
    public class ScanLogDataSourceRow : BaseReportRow
    {
        [HighlightedMember]
        public bool IsVendorMode { get; set; }

        [HighlightedMember]
        public bool UseCases { get; set; }

        [HighlightedMember]
        public bool UsePallets { get; set; }

        [HighlightedMember]
        public string UnitsName { get; set; }

        /// <summary>
        /// Array reference that stays null until assigned.
        /// </summary>
        [HighlightedMember]
        public ScanLogDataSourceItemRow[] Items { get; set; }

        /// <summary>
        /// One selector for the whole report rather than a set of flags for each item.
        /// </summary>
        [HighlightedMember]

        public ScanLogColumnSelectorDataSourceRow ColumnSelector { get; set; }
    }
}
