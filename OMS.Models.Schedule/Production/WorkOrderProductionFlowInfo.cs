/*
 * Three small named DTOs: a work order production flow with status, planned and received
 * quantities, a per-flow statistic with quantities to produce and available, and a ticket station
 * with its status.
 */
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.Models.Shared.Base;

namespace OMS.Models.Schedule.Production
{
    public class WorkOrderProductionFlowShortInfo : NameDto
    {
        public long? SchedulingId { get; set; }
        public WorkOrderProductionFlowStatus Status { get; set; }
        public decimal? Qty { get; set; }
        public decimal ReceivedQty { get; set; }
    }

    public class WorkOrderStatisticDto : NameDto
    {
        public bool LastFlow { get; set; }
        public decimal NeedToProduceQty { get; set; }
        public decimal AvailableQty { get; set; }
        public long? WorkOrderId { get; set; }
    }

    public class WorkOrderTicketStationDto : NameDto
    {
        public WorkOrderTicketStatus Status { get; set; }
    }
}
