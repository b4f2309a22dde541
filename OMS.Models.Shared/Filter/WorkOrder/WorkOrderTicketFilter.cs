using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.WorkOrder;

namespace OMS.Models.Shared.Filter.WorkOrder;

/// <summary>
/// WorkOrderTicket with statuses filter
/// </summary>
public class WorkOrderTicketFilter : NameFilter
{
	/// <summary>
	/// Gets or sets the IDs of the WorkOrderTickets to filter by.
	/// </summary>
	public IList<long> Ids { get; set; }
	/// <summary>
	/// Gets or sets the list of status of WorkOrderTickets to filter by.
	/// </summary>
	public IList<WorkOrderTicketStatus> Statuses { get; set; }
}
