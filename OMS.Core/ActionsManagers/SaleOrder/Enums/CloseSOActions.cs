/*
 * Lists the choices offered when closing a sale order; each has its display text in a Description
 * attribute and a fixed integer value.
 */
using System.ComponentModel;

namespace OMS.Core.ActionsManagers.SaleOrder.Enums;

public enum CloseSOActions
{
    [Description("Close SO")]
    CloseSO = 0,

    [Description("Void all not shipped Ship Orders too")]
    VoidRelatedShipOrders = 1,

    [Description("Close SO & Void not shipped Qty on Invoice")]
    VoidNotShippedQtyOnAdvanceBillingInvoice = 2,

    [Description("Close SO & Leave not shipped Qty on Invoice")]
    NotVoidNotShippedQtyOnAdvanceBillingInvoice = 3,
}
