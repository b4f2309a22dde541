/*
 * Describes one quantity log entry for a bill of materials item: the item, the amount, the lot,
 * who logged it, when, and its status as text. Qty and Date are nullable, so unset values bind as
 * blank.
 */
using System;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Workorder
{
    [HighlightedClass]
    public class WorkOrderBillOfMaterialsQtyLogsItemDataSourceRow
    {
        [HighlightedMember]
        public string ItemName { get; set; }

        [HighlightedMember]
        public string ItemDescription { get; set; }

        [HighlightedMember]
        public decimal? Qty { get; set; }

        [HighlightedMember]
        public string LotNumber { get; set; }

        [HighlightedMember]
        public string User { get; set; }

        [HighlightedMember]
        public DateTime? Date { get; set; }

        [HighlightedMember]
        public string Status { get; set; }
    }
}
