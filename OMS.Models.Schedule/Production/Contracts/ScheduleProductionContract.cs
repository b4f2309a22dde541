/*
 * Asks to schedule a quantity from several production requests on a date, optionally for one
 * performer.
 */
using System;

namespace OMS.Models.Schedule.Production.Contracts
{
    public class ScheduleProductionContract
    {
        public long[] ProductionRequestIds { get; set; }
        public decimal Qty { get; set; }
        public long? PerformerId { get; set; }
        public DateTime Date { get; set; }       
    }
}
