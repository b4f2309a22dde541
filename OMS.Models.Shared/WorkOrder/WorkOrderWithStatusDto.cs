/*
 * A named work order reference that also carries its status.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.WorkOrder;

namespace OMS.Models.Shared.WorkOrder;

public class WorkOrderWithStatusDto : NameDto
{
  public WorkOrderStatus Status { get; set; }
}
