using System.ComponentModel;

namespace OMS.Shared.Common.Enums.ActionsManager;

/// <summary>
/// Implicit values run from zero: DeleteOrder is 0 through ChangeCustomer at 12, leaving 13 unused.
/// </summary>
public enum ActionType
{
    [Description("Delete Order")]
    DeleteOrder,
    [Description("Delete Order Item")]
    DeleteOrderItem,
    /// <summary>
    /// VoidOrder is labelled "Void" while VoidOrderItem is labelled "Void Order".
    /// </summary>
    [Description("Void")]
    VoidOrder,
    [Description("Void Order")]
    VoidOrderItem,
    [Description("Close")]
    Close,
    [Description("Decrease Qty")]
    DecreaseQty,
    [Description("Increase Qty")]
    IncreaseQty,
    [Description("New Item")]
    NewItem,
    [Description("Delete Requests")]
    DeleteRequests,
    [Description("Change Allocation Type")]
    ChangeAllocationType,
    [Description("Convert To Draft")]
    ConvertToDraft,
    [Description("Unreserve Item")]
    UnreserveItem,
    [Description("Change Customer")]
    ChangeCustomer,
    /// <summary>
    /// Pinned to 14, so members after it continue from 15 onward.
    /// </summary>
    [Description("Update Order")]
    UpdateOrder = 14,
    /// <summary>
    /// Shares the "Delete Requests" label with DeleteRequests, so the text alone cannot tell them
    /// apart.
    /// </summary>
    [Description("Delete Requests")]
    BulkDeleteRequests,
    [Description("Complete Estimate")]
    CompleteEstimate,
    [Description("Reject Estimate")]
    RejectEstimate,
    [Description("Reject Estimate Item")]
    RejectEstimateItem,
    [Description("Unvoid Item")]
    UnvoidItem
}
