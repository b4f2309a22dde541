using OMS.Models.Shared.SaleOrder.ReserveInfo;

namespace OMS.ViewModels.SaleOrder.Edit.DialogModels.ReserveItemsActionManager;

/// <summary>
/// Returned by the reserve items action dialog. Reason goes with the chosen action.
/// </summary>
public class ReserveItemsActionManagerOutputModel
{
    /// <summary>
    /// Стратегия обработки действий с резервированием
    /// </summary>
    public ReserveItemAction Action { get; set; }

    /// <summary>
    /// Причина действия
    /// </summary>
    public string Reason { get; set; }
}
