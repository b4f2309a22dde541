namespace OMS.Models.Shared.PurchaseOrder.ProfitAndLoss;

/// <summary>
/// How a purchase order profit and loss export groups its rows.
/// </summary>
public enum PurchaseOrderGroupBy
{
    /// <summary>
    /// One row per order line.
    /// </summary>
    None,

    /// <summary>
    /// Grouped by purchase order.
    /// </summary>
    ByPo,

    /// <summary>
    /// Grouped by purchase order and sale order.
    /// </summary>
    ByPoSo,

    /// <summary>
    /// Grouped by the purchase orders' supplier.
    /// </summary>
    ByPos
}
