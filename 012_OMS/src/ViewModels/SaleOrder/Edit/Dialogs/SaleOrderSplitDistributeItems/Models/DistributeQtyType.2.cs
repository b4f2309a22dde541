namespace OMS.ViewModels.SaleOrder.Edit.Dialogs.SaleOrderSplitDistributeItems.Models
{
    /// <summary>
    /// How quantities are spread when splitting: by percent, by value, or in equal parts.
    /// </summary>
    public enum DistributeQtyType
    {
        BasedOnPercent,
        BasedOnValue,
        Equal
    }
}
