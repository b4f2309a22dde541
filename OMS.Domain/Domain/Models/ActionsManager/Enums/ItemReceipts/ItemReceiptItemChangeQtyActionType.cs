/*
 * Choices for changing an item's quantity on an item receipt, captioned by Description attributes.
 * Two increase choices and two assembly order decrease choices take implicit values 0 to 3. Four
 * more are pinned at 4 to 7.
 */
using System.ComponentModel;

namespace OMS.Domain.Models.ActionsManager.Enums.ItemReceipts;

public enum ItemReceiptItemChangeQtyActionType
{
    [Description("Increase Qty to Stock")]
    IncreaseQty,
    [Description("Increase Qty on related SO")]
    IncreaseQtyOnRelatedSO,
    [Description("Keep AO Open")]
    DecreaseAndKeepAssemblyOrderOpen,
    [Description("Void decreased Qty from AO")]
    DecreaseQtyAndVoidFromAssemblyOrder,

    [Description("Change Bring Off Item")]
    ChangeBringOffItem = 4,
    [Description("Change Correct")]
    ChangeCorrect = 5,
    [Description("Change Manual")]
    ChangeManual = 6,
    [Description("Change Simply")]
    ChangeSimply = 7,
}
