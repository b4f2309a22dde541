/*
 * Decides which assembly orders can receive goods and when receiving must also start production.
 * Orders that are ready to production, in production or partially received are receivable. The
 * receivable buckets are the same list cast to bucket values.
 */
using System.Collections.Generic;
using System.Linq;

using OMS.Shared.Common.Enums.AssemblyOrder;

namespace OMS.Shared.Common.Helpers;

public static class AssemblyOrderReceiveHelper
{
    public static readonly IReadOnlyList<AssemblyOrderStatus> ReceivableStatuses =
        new[]
        {
            AssemblyOrderStatus.ReadyToProduction,
            AssemblyOrderStatus.InProduction,
            AssemblyOrderStatus.PartialReceived
        };

    /// <summary>
    /// Each status is cast to the bucket with the same underlying number, so both enums must keep
    /// matching values for this list to be right.
    /// </summary>
    public static readonly IReadOnlyList<AssemblyOrderBucket> ReceivableBuckets =
        ReceivableStatuses
            .Select(x => (AssemblyOrderBucket)x)
            .ToList();

    public const AssemblyOrderItemStatus ProductionStartItemStatus = AssemblyOrderItemStatus.ReadyToProduction;

    public static bool IsReceivable(AssemblyOrderStatus status)
    {
        return ReceivableStatuses.Contains(status);
    }

    /// <summary>
    /// An item in any group never needs its own production start here, even if its status is ready
    /// to production.
    /// </summary>
    public static bool RequiresProductionStart(long? groupId, AssemblyOrderItemStatus status)
    {
        return groupId == null && status == ProductionStartItemStatus;
    }

    /// <summary>
    /// True for an order that is ready to production, by its status or its bucket: receiving its
    /// goods starts its production.
    /// </summary>
    public static bool RequiresProductionStart(AssemblyOrderStatus status, AssemblyOrderBucket bucket)
    {
        return status == AssemblyOrderStatus.ReadyToProduction || bucket == AssemblyOrderBucket.ReadyToProduction;
    }
}
