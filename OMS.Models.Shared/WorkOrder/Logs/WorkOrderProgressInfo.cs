using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.WorkOrder.Logs
{
    /// <summary>
    /// Order-level durations alongside the per-ticket progress figures.
    /// </summary>
    public class WorkOrderProgressInfo : BaseDto
    {
        public WorkOrderDurations OrderDurations { get; set; }

        public IList<WorkOrderTicketProgressInfo> TicketsInfo { get; set; }
    }
}
