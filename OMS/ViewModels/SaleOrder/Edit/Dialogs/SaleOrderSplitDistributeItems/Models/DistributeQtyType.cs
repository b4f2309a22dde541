/*
 * Ways to distribute quantity when splitting: by percent, by value, or equally.
 */
namespace OMS.ViewModels.SaleOrder.Edit.Dialogs.SaleOrderSplitDistributeItems.Models;

public enum DistributeQtyType
{
    BasedOnPercent,
    BasedOnValue,
    Equal,
}
