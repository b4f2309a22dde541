/*
 * Lists the ways of linking a PO request to a purchase order, each with display text.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PurchaseOrder;

/// <summary>
/// None is 0 with empty display text, meaning no link method chosen.
/// </summary>
public enum LinkPORequestToPOMethod
{
    [Description("")]
    None = 0,
    [Description("Increase Qty for same item on PO")]
    IncreaseQty = 1,
    [Description("Reserve unallocated qty from PO")]
    ReserveUnallocatedQty = 2,

    /// <summary>
    /// Values 3 to 8 are explicit and follow ReserveUnallocatedQty with no gaps, so a new method
    /// would take 9.
    /// </summary>
    [Description("Link Requests And Update Quantity")]
    LinkRequestsAndUpdateQuantity = 3,
    [Description("Only Link Requests")]
    OnlyLinkRequests = 4,
    [Description("Merge")]
    Merge = 5,
    [Description("Merge And Combine Qty Below SO Qty")]
    MergeAndCombineQtyBelowSOQty = 6,
    [Description("Add Row")]
    AddRow = 7,
    [Description("Update Cell")]
    UpdateCell = 8,
}
