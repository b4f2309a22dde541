namespace OMS.Models.Shared.Enums.ItemReceipt;

/// <summary>
/// How the order lines are selected when a receipt is created from orders. The values match
/// <see cref="ItemReceiptBreakdownType"/>: callers cast one dialog choice to both.
/// </summary>
public enum ObjectSelectionModes
{
    Qty = 2,
    StatusLine = 3,
    PackSize = 4,
}
