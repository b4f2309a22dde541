/*
 * Input that selects ticket logs by a work order id, with optional log and ticket ids.
 */
namespace OMS.Domain.Models.WorkOrder.Logs
{
	public class WorkOrderTicketLogInputModel
	{
		public long? Id { get; set; }
		public long WorkOrderId { get; set; }
		public long? WorkOrderTicketId { get; set; }
	}
}
