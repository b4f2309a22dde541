/*
 * Asks to schedule one production flow of a work order on a date, with optional quantity and
 * performer.
 */
using System;

namespace OMS.Models.Shared.WorkOrder
{
    public class ScheduleFlowModel
    {
        public Int64 WorkOrderId {get;set;}
        public Int64 ProductionFlowId {get;set;}
        public DateTime ScheduledDate {get;set;}
        public Decimal? Qty {get;set;}
        public Int64? PerformerId {get;set;}
    }
}
