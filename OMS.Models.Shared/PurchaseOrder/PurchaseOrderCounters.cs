/*
 * Holds per-status purchase order counts and balances, plus three derived totals. The totals are
 * marked JsonIgnore, so they are recomputed from the stored counts rather than serialized.
 */
using Newtonsoft.Json;

namespace OMS.Models.Shared.PurchaseOrder;

public class PurchaseOrderCounters
{
    /// <summary>
    /// Sums seven counts and leaves out the draft, drop-ship, closed and void counts. ReceivedCount
    /// also appears in ClosedByStatusCount.
    /// </summary>
    [JsonIgnore]
    public long AllCount => InProcessCount + RequiresAttentionCount + ReceivedCount + DropshipInProcessCount +
                            DropshipShippedCount + PendingConfirmationCount + AttentionCount;

    /// <summary>
    /// For example, 4 not received, 2 partially received and 1 awaiting confirmation give 7.
    /// </summary>
    [JsonIgnore] public long OpenCount => NotReceivedCount + PartialReceivedCount + AwaitingConfirmationCount;
    /// <summary>
    /// Adds the closed, void and received counts together.
    /// </summary>
    [JsonIgnore] public long ClosedByStatusCount => ClosedStatusCount + VoidCount + ReceivedCount;
    public long DraftCount { get; set; }
    public long InProcessCount { get; set; }
    public long PendingConfirmationCount { get; set; }
    public long AttentionCount { get; set; }
    public long RequiresAttentionCount { get; set; }
    public long ReceivedCount { get; set; }
    public long DropShipCount { get; set; }
    public long DropShipOnHoldCount { get; set; }
    public long DropshipInProcessCount { get; set; }
    public long DropshipShippedCount { get; set; }
    public long ClosedCount { get; set; }
    public long NotReceivedCount { get; set; }
    public long PartialReceivedCount { get; set; }
    public long ClosedStatusCount { get; set; }
    public long VoidCount { get; set; }
    public long AwaitingConfirmationCount { get; set; }
    public long NonDropShipDraftCount { get; set; }
    public long DropShipDraftCount { get; set; }
    public OrderBalancesDto Balances { get; set; }
}
