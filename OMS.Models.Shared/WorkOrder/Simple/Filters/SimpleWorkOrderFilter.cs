/*
 * Search criteria for listing simple work orders, added to what BaseFilter carries: due date,
 * manual task, customer, sale order number, work order number, job number, status, user, and
 * whether to return the customer's display name.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.WorkOrder.Simple;

namespace OMS.Models.Shared.WorkOrder.Simple.Filters;

public class SimpleWorkOrderFilter : BaseFilter
{
    // search filter
    public DateTime? DueDate { get; set; }
    public long? ManualTaskId { get; set; }
    public long? CustomerId { get; set; }
    public string SaleOrderNumber { get; set; }
    public string WorkOrderNumber { get; set; }
    public string JobNumber { get; set; }
    /// <summary>
    /// Status is a non-nullable enum, so it always holds a value, which is zero when none is set.
    /// </summary>
    public SimpleWorkOrderStatus Status { get; set; }
    public long? UserId { get; set; }
    public bool ReturnCustomerDisplayName { get; set; }
}
