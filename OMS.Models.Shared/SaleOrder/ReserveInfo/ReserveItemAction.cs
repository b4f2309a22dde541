/*
 * Lists the actions that can be chosen when reserving an order item's quantity, each paired with
 * display text through DescriptionAttribute. The members fall into two blocks: an implicitly
 * numbered run from None = 0 to LeaveCheckStockForLeftQty = 12, then explicitly numbered members
 * from 13 to 40. Only the explicit block keeps its numbers fixed however members are reordered.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.SaleOrder.ReserveInfo;

/// <summary>
/// None has an empty description so a choice not yet made shows blank. Values are implicit, so new
/// actions belong at the end.
/// </summary>
public enum ReserveItemAction
{
    /// <summary>
    /// None is 0, so default(ReserveItemAction) and any unset field of this type read as None.
    /// </summary>
    [Description("")]
    None,
    [Description("Create PO requests for left qty")]
    CreatePoRequestForLeftQty,
    [Description("Decrease qty from order item")]
    DecreaseOrderQty,
    /// <summary>
    /// Some descriptions include invisible U+FEFF characters, so comparing them as text to a typed
    /// string can fail even when they look equal.
    /// </summary>
    [Description("\uFEFFCreate new SO & un-reserve\uFEFF\uFEFF")]
    CreateSaleOrderForLeftQtyAndUnReserve,
    [Description("Create new SO & create PO request")]
    CreateSaleOrderForLeftQtyAndCreatePoRequest,
    [Description("\uFEFF\uFEFFCreate new SO & backorder\uFEFF\uFEFF")]
    CreateSaleOrderForLeftQtyAndBackOrder,
    [Description("\uFEFF\uFEFFSplit & create PO request for left qty")]
    SplitItemAndCreatePORequestForLeftQty,
    [Description("Increase qty in order item")]
    IncreaseOrderQty,
    [Description("Leave Unreserved for left Qty")]
    LeaveUnreservedForLeftQty,
    [Description("Leave Backorder for left Qty")]
    LeaveBackorderForLeftQty,
    [Description("Split order item & unreserve")]
    SplitTransferOrderItemQty,
    [Description("Keep Order QTY")]
    KeepOrderQty,
    /// <summary>
    /// LeaveCheckStockForLeftQty is the last implicit member and gets 12, counting up from None =
    /// 0, and the explicit 13 below continues without a gap. Adding a member above this line would
    /// push it to 13, the same value as CreateNewSaleOrderAndPORequestForItem. C# accepts duplicate
    /// enum values, but turning 13 back into a name could then yield either member.
    /// </summary>
    [Description("Leave Check Stock for left Qty")]
    LeaveCheckStockForLeftQty,

    [Description("Create New Sale Order And PO Request For Item")]
    CreateNewSaleOrderAndPORequestForItem = 13,
    [Description("Create New Sale Order For Item")]
    CreateNewSaleOrderForItem = 14,
    [Description("Create Reorder Request")]
    CreateReorderRequest = 15,
    /// <summary>
    /// No member has the value 16, which lies between 15 and 17. A stored 16 still casts to this
    /// enum without error, but Enum.IsDefined returns false for it.
    /// </summary>
    [Description("Decrease Item Qty")]
    DecreaseItemQty = 17,
    [Description("Do Nothing")]
    DoNothing = 18,
    [Description("Freeze Current Allocation")]
    FreezeCurrentAllocation = 19,
    [Description("Reserve All By Assigned Warehouse")]
    ReserveAllByAssignedWarehouse = 20,
    [Description("Reserve All By Auto Assign")]
    ReserveAllByAutoAssign = 21,
    [Description("Reserve All By Fefo")]
    ReserveAllByFefo = 22,
    [Description("Reserve All By Fifo")]
    ReserveAllByFifo = 23,
    [Description("Reserve All By Freshest Inventory")]
    ReserveAllByFreshestInventory = 24,
    [Description("Skip Reserver Allocation Not Auto Reserve")]
    SkipReserverAllocationNotAutoReserve = 25,
    [Description("Skip Reserver Allocation Not Reserved")]
    SkipReserverAllocationNotReserved = 26,
    [Description("Skip Reserver As Zero Allocation")]
    SkipReserverAsZeroAllocation = 27,
    [Description("Skip Reserver To Back Order")]
    SkipReserverToBackOrder = 28,
    /// <summary>
    /// Default is 29, not zero, so default(ReserveItemAction) is None rather than this member.
    /// </summary>
    [Description("Default")]
    Default = 29,
    [Description("Adjustment Into Default Location")]
    AdjustmentIntoDefaultLocation = 30,
    [Description("Adjustment Into Ordered Locations")]
    AdjustmentIntoOrderedLocations = 31,
    [Description("Adjustment Into Selected Location")]
    AdjustmentIntoSelectedLocation = 32,
    [Description("Allocate Available From All Locations")]
    AllocateAvailableFromAllLocations = 33,
    [Description("Allocate Available From Selected Location")]
    AllocateAvailableFromSelectedLocation = 34,
    [Description("Create And Back Order")]
    CreateAndBackOrder = 35,
    [Description("Create Incoming")]
    CreateIncoming = 36,
    [Description("Use Alternative From Preferred Locations")]
    UseAlternativeFromPreferredLocations = 37,
    [Description("Use Available With Alternatives")]
    UseAvailableWithAlternatives = 38,
    /// <summary>
    /// Skip and Decrease are values of their own, distinct from DoNothing (18), DecreaseOrderQty
    /// (2) and DecreaseItemQty (17). Code that tests for one of these does not match the others.
    /// </summary>
    [Description("Skip")]
    Skip = 39,
    [Description("Decrease")]
    Decrease = 40,
}
