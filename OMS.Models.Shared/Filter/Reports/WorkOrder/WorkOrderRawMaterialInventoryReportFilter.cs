/*
 * Adds a work order status to the base report filter. The status is not nullable, so it always
 * holds a value.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.WorkOrder;

namespace OMS.Models.Shared.Filter.Reports.WorkOrder;

public class WorkOrderRawMaterialInventoryReportFilter : BaseReportFilter
{
    public WorkOrderStatus Status { get; set; }
}
