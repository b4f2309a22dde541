using OMS.Models.Shared.Enums.SaleOrder.AllocationLifecycle;

namespace OMS.Models.Shared.SaleOrder.AllocationLifecycle;

/// <summary>
/// One point of a sale order item's allocation timeline. FirstPoint and LastPoint are set by the
/// timeline that shows the points, so it can draw its ends differently.
/// </summary>
public class SaleOrderAllocationStatusPointDto
{
    public SaleOrderAllocationStatusPointStatus State { get; set; }
    public bool FirstPoint { get; set; }
    public bool LastPoint { get; set; }
}
