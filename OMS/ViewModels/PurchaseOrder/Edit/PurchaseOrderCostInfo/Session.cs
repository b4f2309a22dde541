using OMS.Models.Shared.PurchaseOrder.ProfitAndLoss;

namespace OMS.ViewModels.PurchaseOrder.Edit.PurchaseOrderCostInfo;

/// <summary>
/// Choices of the purchase order cost screens kept for the user's session.
/// </summary>
public static class Session
{
    /// <summary>
    /// How the cost exports group their rows; one row per order line until another grouping is
    /// chosen.
    /// </summary>
    public static PurchaseOrderGroupBy PurchaseOrderGroupBy { get; set; } = PurchaseOrderGroupBy.None;
}
