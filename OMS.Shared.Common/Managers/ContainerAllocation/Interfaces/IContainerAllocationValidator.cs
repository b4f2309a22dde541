/*
 * Contract for checking container allocations: items against a total quantity and an expected
 * container count, items against the total alone, or a range against a container count.
 */
using OMS.Shared.Common.Managers.ContainerAllocation.Models;

namespace OMS.Shared.Common.Managers.ContainerAllocation.Interfaces;

public interface IContainerAllocationValidator
{
    ContainerAllocationValidationResult Validate(IList<ContainerAllocationItemModel> items, decimal? totalQty,
        int expectedContainerCount);

    /// <summary>
    /// Unlike Validate, this takes no container count, and its result type is the plain validation
    /// result, not the range one.
    /// </summary>
    ContainerAllocationValidationResult ValidateTotal(IList<ContainerAllocationItemModel> items, decimal? totalQty);

    ContainerAllocationRangeValidationResult ValidateRange(ContainerAllocationRangeModel range, int containerCount);
}
