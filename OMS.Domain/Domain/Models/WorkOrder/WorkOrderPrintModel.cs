/*
 * Pairs a work order with a ticket for printing.
 */
namespace OMS.Domain.Models.WorkOrder;

public class WorkOrderPrintModel
{
    public WorkOrderModel WorkOrder { get; set; }
    public WorkOrderTicketModel Ticket { get; set; }
}
