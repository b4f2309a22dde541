/*
 * Holds the calculator's inputs; a null in either property makes Generate and
 * GenerateForContainerCount fail with the matching invalid-quantity reason.
 */
namespace OMS.Shared.Common.Managers.ContainerAllocation.Models;

public class ContainerAllocationInputModel
{
    public decimal? TotalQty
    {
        get;
        set;
    }

    public decimal? DefaultQtyPerContainer
    {
        get;
        set;
    }
}
