/*
 * Ship order schedule panel modes; Edit's explicit 2 follows the implicit 0 and 1.
 */
namespace OMS.Domain.Enums;

public enum ShipOrderSchedulePanelMode
{
    Full,
    PickItem,

    Edit = 2,
}
