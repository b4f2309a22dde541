using System.ComponentModel;

namespace OMS.Domain.Models.ActionsManager.Enums.ItemReceipts;

/// <summary>
/// Quantity change choices for an item receipt item. The DecreaseAndKeepAssemblyOrderOpen label
/// reads only "Keep AO Open".
/// </summary>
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
}
