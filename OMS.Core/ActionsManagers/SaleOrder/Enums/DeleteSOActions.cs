/*
 * Lists the choices offered when deleting a sale order, each with display text and a fixed integer
 * value.
 */
using System.ComponentModel;

namespace OMS.Core.ActionsManagers.SaleOrder.Enums;

public enum DeleteSOActions
{
    [Description("Delete SO")]
    Delete = 0,

    [Description("Delete SO & Unallocate item Qty to stock. Ship Orders will be updated automatically")]
    DeleteAndUnallocateItems = 1,
}
