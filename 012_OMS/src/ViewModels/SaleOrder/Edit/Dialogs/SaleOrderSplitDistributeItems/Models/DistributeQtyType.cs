namespace OMS.ViewModels.SaleOrder.Edit.Dialogs.SaleOrderSplitDistributeItems.Models;

/// <summary>
/// No values are set, so these follow declaration order starting at zero.
/// </summary>
public enum DistributeQtyType
{
    BasedOnPercent,
    BasedOnValue,
    Equal,

    // Read by the code, not declared in the first commit: values continue after the highest.
    Percent = BasedOnPercent,
}
