/*
 * Supplies quantity-change options for item receipt lines. It works synchronously and without any
 * injected service, keying each option by an ItemReceiptItemChangeQtyActionType value cast to int
 * and pairing it with its display name.
 */
using OMS.Core.Managers.ActionManagerInitializers.Interfaces;
using OMS.Domain.Models.ActionsManager.Enums.ItemReceipts;
using OMS.Models.Shared;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Helpers;

namespace OMS.Core.Managers.ActionManagerInitializers;

public class ItemReceiptActionManagerInitializer : IItemReceiptActionManagerInitializer
{
    /// <summary>
    /// Unlike the assembly order initializer, this returns a plain list rather than a task, and it
    /// takes no status values.
    /// </summary>
    public List<KeyValuePair<int, string>> InitializeOrderItems(long orderItemId, ActionType actionType
                                                                , IEnumerable<ConnectedObjectDto> connectedObjects)
    {
        // DecreaseQty gives two options, ChangeManual then ChangeCorrect. IncreaseQty gives
        // ChangeBringOffItem then ChangeSimply. Each list keeps the order written here.
        if (actionType == ActionType.DecreaseQty)
        {
            return new List<KeyValuePair<int, string>>()
                   {
                       new KeyValuePair<int, string>((int)ItemReceiptItemChangeQtyActionType.ChangeManual,
                                                     AttributeHelper.GetDisplayName(ItemReceiptItemChangeQtyActionType.ChangeManual)),
                       new KeyValuePair<int, string>((int)ItemReceiptItemChangeQtyActionType.ChangeCorrect,
                                                     AttributeHelper.GetDisplayName(ItemReceiptItemChangeQtyActionType.ChangeCorrect))
                   };
        }
        else if (actionType == ActionType.IncreaseQty)
        {
            return new List<KeyValuePair<int, string>>()
                   {
                       new KeyValuePair<int, string>((int)ItemReceiptItemChangeQtyActionType.ChangeBringOffItem,
                                                     AttributeHelper.GetDisplayName(ItemReceiptItemChangeQtyActionType.ChangeBringOffItem)),
                       new KeyValuePair<int, string>((int)ItemReceiptItemChangeQtyActionType.ChangeSimply,
                                                     AttributeHelper.GetDisplayName(ItemReceiptItemChangeQtyActionType.ChangeSimply)),
                   };
        }

        // Every other action type, including Delete and Void, returns null rather than an empty
        // list, so callers must check for null before using the result.
        return null;
    }
}
