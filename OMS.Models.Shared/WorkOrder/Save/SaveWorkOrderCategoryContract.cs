/*
 * A category attached to a work order being saved, with an optional link to a production flow by
 * id and name.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.WorkOrder.Save;

public class SaveWorkOrderCategoryContract : BaseDto
{
    public long CategoryId { get; set; }
    public long? WorkOrderProductionFlowId { get; set; }
    public string WorkOrderProductionFlowName { get; set; }
}
