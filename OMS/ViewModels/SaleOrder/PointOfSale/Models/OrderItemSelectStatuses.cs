namespace OMS.ViewModels.SaleOrder.PointOfSale.Models;

/// <summary>
/// What a selection dialog of an order line was closed with.
/// </summary>
public enum OrderItemSelectStatuses
{
    None = 0,
    Create = 1,
}
