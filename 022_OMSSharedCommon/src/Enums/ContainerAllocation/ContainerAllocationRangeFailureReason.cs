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

    EndNotAvailable = 5,
}
