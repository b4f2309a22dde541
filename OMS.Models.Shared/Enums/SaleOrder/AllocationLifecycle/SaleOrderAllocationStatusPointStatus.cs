/*
 * Three-step state of an allocation status point, with each step carrying a hex StatusColor for
 * display.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.Enums.SaleOrder.AllocationLifecycle;

public enum SaleOrderAllocationStatusPointStatus
{
    [StatusColor("#757575")]
    Pending = 0,

    [StatusColor("#F57C00")]
    Active = 1,

    [StatusColor("#4CAF50")]
    Completed = 2,
}
