/*
 * Lists purchase order methods with display labels; default(PurchaseOrderMethod) is 0, which is
 * NonDropShip.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PurchaseOrder
{
    public enum PurchaseOrderMethod
    {
        [Description("Non Dropship")]
        NonDropShip = 0,
        [Description("Dropship")]
        DropShip = 1,
        [Description("Buy Action")]
        BuyAction = 2,
        [Description("Regular")]
        Regular = 3,
    }
}
