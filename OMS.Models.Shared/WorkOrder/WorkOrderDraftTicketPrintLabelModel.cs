/*
 * Data for a draft ticket label: ticket number, flow id and name, work order id, performer name
 * and quantity, each optional.
 */
using System;

namespace OMS.Models.Shared.WorkOrder
{
    public class WorkOrderDraftTicketPrintLabelModel
    {
        public String? TicketNumber {get;set;}
        public Int64? ProductionFlowId {get;set;}
        public String? ProductionFlowName {get;set;}
        public Int64? WorkOrderId {get;set;}
        public String? PerformerName {get;set;}
        public Decimal? Qty {get;set;}
    }
}
