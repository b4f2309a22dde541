/*
 * Contract for spreading quantities over containers, either from an input model alone or for a
 * fixed container count, and for reshaping an existing item list by resizing it or applying a
 * range.
 */
using OMS.Shared.Common.Managers.ContainerAllocation.Models;

namespace OMS.Shared.Common.Managers.ContainerAllocation.Interfaces;

public interface IContainerAllocationCalculator
{
    ContainerAllocationResult Generate(ContainerAllocationInputModel input);

    /// <summary>
    /// When callers leave out minimumIncrement, it is 1.
    /// </summary>
    ContainerAllocationResult GenerateForContainerCount(ContainerAllocationInputModel input, int containerCount,
        decimal minimumIncrement = 1m);

    ContainerAllocationResult Resize(IList<ContainerAllocationItemModel> items, int containerCount);

    IList<ContainerAllocationItemModel> AssignRange(IList<ContainerAllocationItemModel> items,
        ContainerAllocationRangeModel range);
}
