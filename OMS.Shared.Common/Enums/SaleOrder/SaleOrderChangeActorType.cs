/*
 * Bit flags for the actors tied to a sale order change. Values combine, so OrderCreator |
 * AssignedSalesRep is 3, and None is 0.
 */
using System;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder
{
    [Flags]
    public enum SaleOrderChangeActorType
    {
        None = 0,

        [Attributes.Name("Order Creator"), Description("The user who created the order")]
        OrderCreator = 1 << 0,
        [Attributes.Name("Assigned Sales Rep"), Description("The order's assigned sales rep, or the customer's when the order has none")]
        AssignedSalesRep = 1 << 1,
    }
}
