namespace OMS.Shared.Common.Enums.ContainerAllocation;

/// <summary>
/// None is zero, meaning no failure.
/// </summary>
public enum ContainerAllocationValidationFailureReason
{
    None,
    InvalidTotalQty,
    MissingRows,
    ContainerCountMismatch,
    NonPositiveContainerQty,
    Underallocated,
    Overallocated,

    // Read by the code under other names for the same failures.
    TotalQtyMustBePositive = InvalidTotalQty,
    NumberOfBoxesMustBePositive = MissingRows,
    InvalidItemsCount = MissingRows,
    AllocationRowCountMismatch = ContainerCountMismatch,
    BoxQtyMustBePositive = NonPositiveContainerQty,
}
