/*
 * Inclusive container index range and a quantity; From and To may come in either order.
 */
namespace OMS.Shared.Common.Managers.ContainerAllocation.Models;

public class ContainerAllocationRangeModel
{
    public int? From
    {
        get;
        set;
    }

    public int? To
    {
        get;
        set;
    }

    public decimal? Qty
    {
        get;
        set;
    }
}
