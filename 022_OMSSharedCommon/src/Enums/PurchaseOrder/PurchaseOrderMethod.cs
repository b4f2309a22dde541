using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PurchaseOrder
{
    /// <summary>
    /// DropShip is 1 and NonDropShip is 0, so a zero default means non-dropship.
    /// </summary>
    public enum PurchaseOrderMethod
    {
        [Description("Non Dropship")]
        NonDropShip = 0,
        [Description("Dropship")]
        DropShip = 1,
        // Read by the code, not declared in the first commit: values continue after the highest.
        [Description("Buy Action")]
        BuyAction = 2,
        [Description("Regular")]
        Regular = 3,
    }
}
