/*
 * Gives each order action a numeric code and a display label held in a DescriptionAttribute. Codes
 * fall in three runs: implicit 0 to 12, then a pinned 14 followed by implicit 15 to 19, then
 * explicit, gapped values from 21 up to 159. Only the first two runs depend on declaration order,
 * and members in the third keep their numbers wherever they sit. As with any C# enum, casting an
 * unlisted number such as 13 or 20 still yields a value, just one with no member or label.
 */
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
    /// <summary>
    /// ChangeCustomer ends the first implicit run at 12. A member added right after it would take
    /// 13, and a second would take 14 and silently share that value with UpdateOrder, since C#
    /// allows duplicate enum values.
    /// </summary>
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
    /// <summary>
    /// UnvoidItem is implicitly 19, the last of the run begun by UpdateOrder; 20 is left without a
    /// member.
    /// </summary>
    [Description("Unvoid Item")]
    UnvoidItem,

    /// <summary>
    /// Every member from here is given its value explicitly, so inserting members above this point
    /// changes none of these numbers.
    /// </summary>
    [Description("Apply Discount")]
    ApplyDiscount = 21,
    [Description("Cancel")]
    Cancel = 25,
    [Description("Close Purchase Order And Backorder")]
    ClosePurchaseOrderAndBackorder = 36,
    [Description("Complete")]
    Complete = 39,
    [Description("Delete")]
    Delete = 48,
    [Description("Delete Row")]
    DeleteRow = 55,
    [Description("On Hold")]
    OnHold = 68,
    /// <summary>
    /// Void at 91 uses the same "Void" label as VoidOrder at 2, so the label alone does not
    /// identify the member.
    /// </summary>
    [Description("Void")]
    Void = 91,
    [Description("In Review To Draft")]
    InReviewToDraft = 92,
    [Description("Convert To In Review")]
    ConvertToInReview = 93,
    [Description("Change Sale Order Item Qty")]
    ChangeSaleOrderItemQty = 94,
    [Description("Request Delete")]
    Request_Delete = 97,
    [Description("Cancel Order")]
    CancelOrder = 98,
    [Description("Delete PORequest")]
    DeletePORequest = 99,
    [Description("Delete Draft")]
    DeleteDraft = 100,
    [Description("Delete Draft Item")]
    DeleteDraftItem = 101,
    [Description("Close Order Item")]
    CloseOrderItem = 102,
    [Description("Mark Complete Order")]
    MarkCompleteOrder = 103,
    [Description("Draft Open Delete")]
    DraftOpenDelete = 104,
    [Description("Update Bill")]
    UpdateBill = 105,
    [Description("Change Warehouse")]
    ChangeWarehouse = 106,
    [Description("Receipts Decreased")]
    ReceiptsDecreased = 107,
    [Description("Removing Assembly Order Item")]
    RemovingAssemblyOrderItem = 108,
    [Description("Increase Build Quantity")]
    IncreaseBuildQuantity = 109,
    [Description("Close Order")]
    CloseOrder = 110,
    [Description("Acknowledge")]
    Acknowledge = 111,
    [Description("Cancel Transfer")]
    CancelTransfer = 112,
    /// <summary>
    /// ChangeQty at 113 and ChangeQuantity at 135 are separate codes whose labels differ only in
    /// the spelled-out word.
    /// </summary>
    [Description("Change Qty")]
    ChangeQty = 113,
    [Description("Create Sales Order")]
    CreateSalesOrder = 114,
    [Description("Edit Qty")]
    EditQty = 115,
    [Description("Revaluation")]
    Revaluation = 116,
    [Description("Schedule For")]
    ScheduleFor = 117,
    [Description("Transfer")]
    Transfer = 118,
    [Description("Cancel Remaining Quantity")]
    CancelRemainingQuantity = 123,
    [Description("Remove Billing Line")]
    RemoveBillingLine = 124,
    [Description("Insert Line")]
    InsertLine = 125,
    [Description("Duplicate Line")]
    DuplicateLine = 126,
    [Description("Attach To PO")]
    AttachToPO = 127,
    [Description("Approve Invoice")]
    ApproveInvoice = 128,
    [Description("Update")]
    Update = 129,
    [Description("Pack")]
    Pack = 130,
    [Description("Ship")]
    Ship = 131,
    /// <summary>
    /// 132 is skipped between Ship at 131 and Received at 133.
    /// </summary>
    [Description("Received")]
    Received = 133,
    [Description("Updated")]
    Updated = 134,
    [Description("Change Quantity")]
    ChangeQuantity = 135,
    [Description("Close Sale Order Action")]
    CloseSaleOrderAction = 136,
    [Description("Complete As Is")]
    CompleteAsIs = 137,
    [Description("Complete As Picked Up")]
    CompleteAsPickedUp = 138,
    [Description("Set Drop Ship")]
    SetDropShip = 139,
    [Description("Void Back Order")]
    VoidBackOrder = 140,
    [Description("Bulk Close Transfer Order")]
    BulkCloseTransferOrder = 142,
    [Description("Remove Request Transfer Order")]
    RemoveRequestTransferOrder = 143,
    [Description("Prepare For Closing")]
    PrepareForClosing = 150,
    [Description("Close Sub Purchase Order")]
    CloseSubPurchaseOrder = 152,
    [Description("Edit Item")]
    EditItem = 155,
    [Description("Sale Order Line")]
    SaleOrderLine = 157,
    [Description("Save Lines")]
    SaveLines = 158,
    /// <summary>
    /// ShipItem at 159 is the highest code, and the enum keeps the default int underlying type.
    /// </summary>
    [Description("Ship Item")]
    ShipItem = 159,
}
