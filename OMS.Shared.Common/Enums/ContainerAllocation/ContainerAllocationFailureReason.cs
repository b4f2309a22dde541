/*
 * Reasons allocating a quantity into containers fails, with None at 0 for success and as the
 * default.
 */
namespace OMS.Shared.Common.Enums.ContainerAllocation;

public enum ContainerAllocationFailureReason
{
    None,
    InvalidTotalQty,
    InvalidDefaultQty,
    ContainerCountExceedsMaximum,
    InvalidContainerCount,
    InsufficientQtyForContainerCount
}
