/*
 * Result of scheduling a flow: success and error text, plus ticket id and number, scheduling id
 * and scheduled quantity.
 */
using System;

namespace OMS.Models.Shared.WorkOrder
{
    public class ScheduleFlowResult
    {
        public Boolean Success {get;set;}
        public String? ErrorMessage {get;set;}
        public Int64 TicketId {get;set;}
        public String TicketNumber {get;set;}
        public Int64 SchedulingId {get;set;}
        public Decimal ScheduledQty {get;set;}
    }
}
