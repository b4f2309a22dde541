/*
 * Reasons a container allocation fails validation, with None at 0 for a pass and under- and
 * over-allocation as separate cases.
 */
namespace OMS.Shared.Common.Enums.ContainerAllocation;

public enum ContainerAllocationValidationFailureReason
{
    None,
    InvalidTotalQty,
    MissingRows,
    ContainerCountMismatch,
    NonPositiveContainerQty,
    Underallocated,
    Overallocated,
}
