/*
 * Search criteria for listing simple work order tasks, added to what BaseFilter carries. It
 * narrows by due date, manual task, status, customer, sale order and work order numbers, item,
 * assembly job, user and job, and has a flag for returning the customer display name.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.WorkOrder.Simple;

namespace OMS.Models.Shared.WorkOrder.Simple.Filters;

public class SimpleWorkOrderTaskFilter : BaseFilter
{
    // search filter
    public DateTime? DueDate { get; set; }
    public long? ManualTaskId { get; set; }
    /// <summary>
    /// Status is a non-nullable enum, so it always holds a value, which is zero when none is set.
    /// </summary>
    public SimpleWorkOrderTaskStatus Status { get; set; }
    public long? CustomerId { get; set; }
    public string SaleOrderNumber { get; set; }
    public string WorkOrderNumber { get; set; }
    public long? ItemId { get; set; }
    public long? AssemblyJobId { get; set; }
    public long? UserId { get; set; }
    public bool ReturnCustomerDisplayName { get; set; }
    public long? SimpleWorkOrderJobId { get; set; }
}
