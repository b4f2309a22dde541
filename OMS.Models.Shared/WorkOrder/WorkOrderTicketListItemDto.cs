/*
 * A row in a ticket list. It shows the ticket with its work order, assembly order, sale order and
 * customer, plus description, time estimates, assignee, quantity, status and creation date.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.WorkOrder;

namespace OMS.Models.Shared.WorkOrder;

public class WorkOrderTicketListItemDto : BaseDto
{
    public string TicketName { get; set; }
    public long WorkOrderId { get; set; }
    public string WorkOrderName { get; set; }
    public long? AssemblyOrderId { get; set; }
    public string AssemblyOrderNumber { get; set; }
    public long? SaleOrderId { get; set; }
    public string SaleOrderNumber { get; set; }
    public string CustomerName { get; set; }
    public string Description { get; set; }
    public int? EstimatedHours { get; set; }
    public long? EstimatedMinutes { get; set; }
    public string AssignedUserName { get; set; }
    public decimal Qty { get; set; }
    public WorkOrderTicketStatus Status { get; set; }
    public DateTime CreateDate { get; set; }
}
