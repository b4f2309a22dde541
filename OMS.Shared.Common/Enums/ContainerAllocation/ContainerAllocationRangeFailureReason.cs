/*
 * Range allocation failure reasons, 0 to 5; the explicit 5 on EndNotAvailable follows the implicit
 * 4.
 */
namespace OMS.Shared.Common.Enums.ContainerAllocation;

public enum ContainerAllocationRangeFailureReason
{
    None,
    MissingRange,
    RangeOutOfBounds,
    InvalidQty,
    InvalidContainerCount,


    EndNotAvailable = 5,
}
