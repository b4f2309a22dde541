/*
 * What happens after a sale order is saved; the explicit values 4 to 8 continue on from the
 * implicit 0 to 3.
 */
namespace OMS.Domain.Enums.SaleOrder;

public enum SaveSaleOrderNextAction
{
    PrintAndClose,
    OpenPickList,
    Refresh,
    RefreshAndOpenComparison,

    Close = 4,
    KeepOpen = 5,
    None = 6,
    Ship = 7,
    CreatePickOrder = 8,
}
