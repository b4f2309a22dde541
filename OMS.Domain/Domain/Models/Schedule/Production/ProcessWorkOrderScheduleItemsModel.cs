using OMS.Models.Shared.WorkOrder;

namespace OMS.Domain.Models.Schedule.Production
{
    /// <summary>
    /// A scheduling line to schedule for a work order over its production flows.
    /// </summary>
    public class ProcessWorkOrderScheduleItemsModel
    {
        public long WorkOrderId { get; set; }

        public ProductionLineSchedulingInfoModel SchedulingInfo { get; set; }

        public IList<WorkOrderProductionFlowDto> ProductionFlows { get; set; } = new List<WorkOrderProductionFlowDto>();
    }
}
