/*
 * Top-level source for the CRM inventory overview report, holding the run date, the item rows,
 * lists naming the columns to show or hide, and a switch that drops the item image.
 */
using System;
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.CrmInventoryOverview
{
    [HighlightedClass]
    public class CrmInventoryDataSourceRow
    {
        [HighlightedMember]
        public DateTime CurrentDate { get; set; }

        [HighlightedMember]
        public IList<CrmInventoryItemDataSourceRow> Items { get; set; }

        [HighlightedMember]
        public IList<string> VisibleColumns { get; set; }

        [HighlightedMember]
        public IList<string> ColumnsToHide { get; set; }

        [HighlightedMember]
        public bool HideItemImage { get; set; }
    }
}
