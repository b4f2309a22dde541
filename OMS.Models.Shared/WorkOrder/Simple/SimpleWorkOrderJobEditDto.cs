/*
 * The edit view of a simple work order job. It adds number, status, linked sale order, work order
 * and customer, a note, items, and a task list in the lighter list form.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.WorkOrder.Simple;

namespace OMS.Models.Shared.WorkOrder.Simple;

public class SimpleWorkOrderJobEditDto : NameDto
{
    public string Number { get; set; }
    public SimpleWorkOrderJobStatus Status { get; set; }
    public long? SaleOrderId { get; set; }
    public string SaleOrderNumber { get; set; }
    public long? WorkOrderId { get; set; }
    public string WorkOrderNumber { get; set; }
    public string CustomerName { get; set; }
    public string Note { get; set; }
    public IList<SimpleWorkOrderItemDto> Items { get; set; }
    /// <summary>
    /// The tasks here are list entries, not full task objects.
    /// </summary>
    public IList<SimpleWorkOrderTaskListDto> Tasks { get; set; }
}
