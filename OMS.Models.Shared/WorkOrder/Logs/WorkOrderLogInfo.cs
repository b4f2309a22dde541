using OMS.Shared.Common.Enums.WorkOrder;

namespace OMS.Models.Shared.WorkOrder.Logs
{
    /// <summary>
    /// Pairs one ticket's progress figures with its log entries.
    /// </summary>
    public class WorkOrderLogInfo
    {
        public WorkOrderTicketProgressInfo ProgressInfo { get; set; }

        public IList<WorkOrderTicketLogDto> Logs { get; set; }
    }
}
