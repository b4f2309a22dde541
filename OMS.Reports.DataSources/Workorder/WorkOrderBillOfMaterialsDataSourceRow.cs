/*
 * Carries the header values of one work order bill of materials report, with its component lines
 * in Items, for binding through a DevExpress object data source. Lots and Note are single strings,
 * and Items may be left null.
 */
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Workorder
{
    [HighlightedClass]
    public class WorkOrderBillOfMaterialsDataSourceRow
    {
        [HighlightedMember]
        public string TicketNumber { get; set; }

        [HighlightedMember]
        public string WorkOrderNumber { get; set; }

        [HighlightedMember]
        public string Stage { get; set; }

        [HighlightedMember]
        public string MachineNumber { get; set; }

        [HighlightedMember]
        public string ItemName { get; set; }

        [HighlightedMember]
        public string ItemDescription { get; set; }

        [HighlightedMember]
        public List<WorkOrderBillOfMaterialsItemDataSourceRow> Items { get; set; }
        
        [HighlightedMember]
        public string Lots { get; set; }

        [HighlightedMember]
        public string Note { get; set; }
    }
}
