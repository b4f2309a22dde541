/*
 * Holds the header of one work order receipt report: its identity, status, planned quantity and
 * barcode, the related sale orders, and the Tickets array, where each entry has its own Tasks.
 * Arrays can be left null, because nothing here substitutes empty ones.
 */
using DevExpress.DataAccess.ObjectBinding;
using OMS.Models.Shared.WorkOrder;

namespace OMS.Reports.DataSources.Workorder
{
    [HighlightedClass]
    public class WorkorderReceiptDataSourceRow
    {
        [HighlightedMember]
        public long? Id { get; set; }

        [HighlightedMember]
        public string WorkorderNumber { get; set; }

        [HighlightedMember]
        public string Status { get; set; }

        [HighlightedMember]
        public WorkOrderRelatedSaleOrderInfo[] RelatedSaleOrders { get; set; }

        [HighlightedMember]
        public string Name { get; set; }

        [HighlightedMember]
        public string Description { get; set; }

        [HighlightedMember]
        public decimal? PlannedQty { get; set; }

        [HighlightedMember]
        public WorkorderReceiptDataSourceItemRow[] Tickets { get; set; }

        [HighlightedMember]
        public string Barcode { get; set; }
    }
}
