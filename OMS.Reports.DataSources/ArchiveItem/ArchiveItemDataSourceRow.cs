/*
 * Shapes the top-level row of an item archive report: a date, the item rows, and two lists of
 * column names, VisibleColumns and ColumnsToHide.
 */
using DevExpress.DataAccess.ObjectBinding;
using System;
using System.Collections.Generic;

namespace OMS.Reports.DataSources.ArchiveItem
{
    [HighlightedClass]
    public class ArchiveItemDataSourceRow
    {
        [HighlightedMember]
        public DateTime CurrentDate { get; set; }

        [HighlightedMember]
        public IList<ArchiveItemItemDataSourceRow> Items { get; set; }

        [HighlightedMember]
        public IList<string> VisibleColumns { get; set; }

        [HighlightedMember]
        public IList<string> ColumnsToHide { get; set; }
    }
}
