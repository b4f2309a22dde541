namespace OMS.ViewModels.PickOrder.Edit;

using Dictionary = OMS.Resources.Dictionary;

/// <summary>
/// A pick line that cannot be picked alone because lines linked to the same order lines are
/// partially picked and nothing is left to pick: its row number and item name, for the message.
/// </summary>
public class PickOrderItemHasPartiallyPickedDecreasedItemsModel
{
    public PickOrderItemHasPartiallyPickedDecreasedItemsModel(int? rowNumber, string itemName)
    {
        RowNumber = rowNumber;
        ItemName = itemName;
    }

    public int? RowNumber { get; }

    public string ItemName { get; }

    /// <summary>
    /// The message naming the line, e.g. "Line 3 (Widget) ...".
    /// </summary>
    public string GetMessageWithDecreasedQuantity()
    {
        return string.Format(Dictionary.m_pickOrderItemHasPartiallyPickedDecreasedItems, RowNumber, ItemName);
    }
}
