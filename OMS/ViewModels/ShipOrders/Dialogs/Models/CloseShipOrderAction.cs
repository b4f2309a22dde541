/*
 * The two ways to close a ship order: close only, or close and create an SO.
 */
namespace OMS.ViewModels.ShipOrders.Dialogs.Models;

public enum CloseShipOrderAction
{
    CloseOnly,
    CloseAndCreateSo
}
