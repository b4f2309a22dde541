/*
 * Outcome of the validator's total and list checks. The amount fields stay at zero unless a check
 * sets them, and one ValidateTotal call never sets both RemainingQty and OverallocatedQty.
 */
using OMS.Shared.Common.Enums.ContainerAllocation;

namespace OMS.Shared.Common.Managers.ContainerAllocation.Models;

public class ContainerAllocationValidationResult
{
    public bool IsValid =>
        FailureReason ==
        ContainerAllocationValidationFailureReason.None;

    public ContainerAllocationValidationFailureReason FailureReason
    {
        get;
        set;
    }

    public decimal AllocatedQty
    {
        get;
        set;
    }

    public decimal RemainingQty
    {
        get;
        set;
    }

    public decimal OverallocatedQty
    {
        get;
        set;
    }
}
