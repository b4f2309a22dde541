/*
 * Result of ValidateRange. NormalizedFrom and NormalizedTo hold the ascending bounds and stay null
 * when the count or the range itself was rejected; IsValid depends on FailureReason alone.
 */
using OMS.Shared.Common.Enums.ContainerAllocation;

namespace OMS.Shared.Common.Managers.ContainerAllocation.Models;

public class ContainerAllocationRangeValidationResult
{
    public bool IsValid =>
        FailureReason ==
        ContainerAllocationRangeFailureReason.None;

    public ContainerAllocationRangeFailureReason FailureReason
    {
        get;
        set;
    }

    public int? NormalizedFrom
    {
        get;
        set;
    }

    public int? NormalizedTo
    {
        get;
        set;
    }
}
