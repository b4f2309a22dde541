namespace OMS.Models.Shared.Enums.ItemReceipt;

/// <summary>
/// How the lines of a receipt created from orders are broken down. The values match
/// <see cref="ObjectSelectionModes"/>: callers cast one dialog choice to both.
/// </summary>
public enum ItemReceiptBreakdownType
{
    Qty = 2,
    StatusLine = 3,
    PackSize = 4,
}
