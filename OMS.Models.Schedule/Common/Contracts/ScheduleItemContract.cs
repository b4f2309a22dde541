/*
 * Request to schedule a quantity for a set of production request ids, with an optional performer.
 */
namespace OMS.Models.Schedule.Common.Contracts
{
    public class ScheduleItemContract
    {
        public long[] ProductionRequestIds { get; set; }
        public long? PerformerId { get; set; }
        public decimal Qty { get; set; }
    }
}
