using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.WorkOrder;

namespace OMS.Models.Shared.Filter.WorkOrder;

/// <summary>
/// Logs for a single ticket; TicketId is not nullable, so an unset value is zero.
/// </summary>
public class WorkOrderTicketLogsFilter : BaseFilter
{
	/// <summary>
	/// Work Order Ticket Id for which the logs are required
	/// </summary>
	public long TicketId { get; set; }
	/// <summary>
	/// Filter for work order ticket log type
	/// </summary>
	public WorkOrderTicketLogType? Type { get; set; }
}
