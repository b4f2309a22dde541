namespace OMS.Shared.Common.Enums.ContainerAllocation;

/// <summary>
/// None is zero, meaning no failure.
/// </summary>
public enum ContainerAllocationRangeFailureReason
{
    None,
    MissingRange,
    RangeOutOfBounds,
    InvalidQty,
    InvalidContainerCount,

    // Read by the code under other names for the same failures.
    IncompleteRange = MissingRange,
    StartOutsideTotalBoxes = RangeOutOfBounds,
    QtyMustBePositive = InvalidQty,

    // Read by the code, not declared in the first commit: values continue after the highest.
    EndNotAvailable = 5,
}
