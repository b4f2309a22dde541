/*
 * Ship order close choices, with CloseOnly as zero and CloseAndCreateSo as one.
 */
namespace OMS.ViewModels.ShipOrders.Dialogs.Models;

public enum CloseShipOrderAction
{
    CloseOnly = 0,

    CloseAndCreateSo = 1
}
