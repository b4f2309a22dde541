namespace OMS.Models.Shared.SaleOrder.AllocationLifecycle;

/// <summary>
/// Allocation lifecycle of one sale order item, carried from the server to the allocation
/// manager. No caller reads a member of it, so it declares none.
/// </summary>
public class SaleOrderAllocationLifecycleDto
{
}
