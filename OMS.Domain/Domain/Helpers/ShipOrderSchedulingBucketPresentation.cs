/*
 * Presentation data for ship order scheduling buckets: which buckets appear as filters, and a sort
 * key for each bucket.
 */
using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Domain.Helpers;

public static class ShipOrderSchedulingBucketPresentation
{
    /// <summary>
    /// Buckets offered as filters, in this order; Tomorrow is not among them.
    /// </summary>
    public static readonly IReadOnlyList<ShipOrderSchedulingBucket> FilterBuckets =
    [
        ShipOrderSchedulingBucket.Late,
        ShipOrderSchedulingBucket.Today,
        ShipOrderSchedulingBucket.ThisWeek,
        ShipOrderSchedulingBucket.NextWeek,
        ShipOrderSchedulingBucket.ThreeWeeks,
        ShipOrderSchedulingBucket.Future
    ];

    /// <summary>
    /// Sort key running from Late at 0 to Future at 5. Any other bucket, including ThreeWeeks, gets
    /// 99 and sorts after all of those.
    /// </summary>
    public static int DisplayOrder(ShipOrderSchedulingBucket bucket) =>
        bucket switch
        {
            ShipOrderSchedulingBucket.Late => 0,
            ShipOrderSchedulingBucket.Today => 1,
            ShipOrderSchedulingBucket.Tomorrow => 2,
            ShipOrderSchedulingBucket.ThisWeek => 3,
            ShipOrderSchedulingBucket.NextWeek => 4,
            ShipOrderSchedulingBucket.Future => 5,
            _ => 99
        };
}
