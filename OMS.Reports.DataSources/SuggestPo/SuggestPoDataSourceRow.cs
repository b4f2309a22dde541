/*
 * Wraps the suggested purchase order item rows for the report, named in the class attribute,
 * together with lists of column names to show and to hide.
 */
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.SuggestPo
{
    [HighlightedClass(nameof(Items))]
    public class SuggestPoDataSourceRow
    {
        [HighlightedMember]
        public IList<SuggestPoDataSourceItemRow> Items { get; set; }
        
        [HighlightedMember]
        public IList<string> VisibleColumns { get; set; }
        
        [HighlightedMember]
        public IList<string> ColumnsToHide { get; set; }
    }
}
