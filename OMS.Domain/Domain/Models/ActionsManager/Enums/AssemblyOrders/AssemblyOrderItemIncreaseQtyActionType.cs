/*
 * The only choice, value 0, for increasing an assembly order item's quantity.
 */
using System.ComponentModel;

namespace OMS.Domain.Models.ActionsManager.Enums.AssemblyOrders;

public enum AssemblyOrderItemIncreaseQtyActionType
{
    [Description("Increase AO item & Allocate to stock")]
    AllocateToStock,
}
