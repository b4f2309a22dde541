/*
 * Outcome of a close action: which action ran, whether it succeeded, any new sale order, and an
 * error message.
 */
namespace OMS.ViewModels.ShipOrders.Dialogs.Models;

public class CloseShipOrderDialogResult
{
    public CloseShipOrderAction ActionPerformed { get; set; }
    public bool Success { get; set; }
    public long? NewSaleOrderId { get; set; }
    public string? NewSaleOrderNumber { get; set; }
    public string? ErrorMessage { get; set; }
}
