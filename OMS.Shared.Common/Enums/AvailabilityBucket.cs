/*
 * Buckets an availability figure by sign, using the same -1, 0 and 1 values that Math.Sign
 * returns.
 */
namespace OMS.Shared.Common.Enums;

public enum AvailabilityBucket
{
    Negative = -1,

    Zero = 0,

    Positive = 1
}
