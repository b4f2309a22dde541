/*
 * Top-level record for the shipping schedule list report, holding the report date, the
 * ShippingScheduleListDataSourceItemRow list named in the class attribute, column-name lists to
 * show and hide, and a ShowItems flag for the layout to read.
 */
using System;
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.ShippingSchedule
{
    [HighlightedClass(nameof(Items))]
    public class ShippingScheduleListDataSourceRow
    {
        [HighlightedMember]
        public DateTime CurrentDate { get; set; }

        [HighlightedMember]
        public IList<ShippingScheduleListDataSourceItemRow> Items { get; set; }

        [HighlightedMember]
        public IList<string> VisibleColumns { get; set; }

        [HighlightedMember]
        public IList<string> ColumnsToHide { get; set; }

        [HighlightedMember]
        public bool ShowItems { get; set; }
    }
}
