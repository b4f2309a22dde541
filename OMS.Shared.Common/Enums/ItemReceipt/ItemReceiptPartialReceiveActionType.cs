/*
 * Actions after a partial receipt, from keeping the purchase order open, through creating
 * requests, drafts or a new sale order for the remaining quantity, to closing it; Description text
 * is for display.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.ItemReceipt;

public enum ItemReceiptPartialReceiveActionType
{
    [Description("None")]
    None = 0,

    [Description("Keep PO Open")]
    KeepPoOpen = 1,

    [Description("Create PO Request for Remaining Qty and leave SO Open")]
    CreatePoRequestsForBalancedQty = 2,

    [Description("Create PO Draft for Remaining Qty and leave SO Open")]
    CreatePoDraftForBalancedQty = 3,

    [Description("Close PO Any Associated SO will be canceled (Any Associated SO will be canceled)")]
    CancelPoBalancedQty = 4,

    [Description("Close PO. Create New Sale order on remaining Qty. Create Po request on remaining Qty")]
    CancelPoBalancedQtyAndCreateNewSO = 5,

    /// <summary>
    /// ClosePO is 6 here but 2 in ItemReceiptPartialReceiveActionSettingsType, so the two enums
    /// cannot be converted by number.
    /// </summary>
    [Description("Close PO")]
    ClosePO = 6,

    [Description("Do Nothing")]
    DoNothing = 7,
}
