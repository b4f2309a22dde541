using OMS.Models.Schedule.Common.Filters;

namespace OMS.Remote.Services.Reports;

/// <summary>
/// Request of the work order raw material requirements report: the production line schedule
/// filter whose work orders the report covers.
/// </summary>
public class WorkOrderRawMaterialsRequestDto
{
    public ProductionLineScheduleFilter Filter { get; set; }
}
