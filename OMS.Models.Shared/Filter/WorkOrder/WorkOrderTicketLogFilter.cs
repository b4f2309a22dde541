/*
 * Paging filter for work order ticket logs by an optional ticket id and log type.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.WorkOrder;

namespace OMS.Models.Shared.Filter.WorkOrder;

public class WorkOrderTicketLogFilter : BaseFilter
{
	public long? WorkOrderTicketId { get; set; }
	public WorkOrderTicketLogType? Type { get; set; }
}
