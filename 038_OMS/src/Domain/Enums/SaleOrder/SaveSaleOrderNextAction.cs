namespace OMS.Domain.Enums.SaleOrder;

/// <summary>
/// What happens after a sale order is saved.
/// </summary>
public enum SaveSaleOrderNextAction
{
    PrintAndClose,
    OpenPickList,
    Refresh,
    RefreshAndOpenComparison
}
