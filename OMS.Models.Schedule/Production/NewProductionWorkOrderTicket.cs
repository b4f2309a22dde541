/*
 * Carries a work order ticket for production: work order id, number, priority, quantity, dates,
 * production flow and performer.
 */
using OMS.Models.Shared.Performer;
using OMS.Models.Shared.WorkOrder;
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Schedule.Production;

public class NewProductionWorkOrderTicket
{
    public long WorkOrderId { get; set; }
    public string Number { get; set; }
    public int Priority { get; set; }
    public decimal Qty { get; set; }
    public DateTime Date { get; set; }
    public WorkOrderProductionFlowDto ProductionFlow { get; set; }
    public PerformerDto Performer { get; set; }
    /// <summary>
    /// ScheduleDate carries SkipUtcConversion and Date does not, so the two may be treated
    /// differently wherever that attribute is read.
    /// </summary>
    [SkipUtcConversion]
    public DateTime ScheduleDate { get; set; }
    public long? SchedulingId { get; set; }
}
