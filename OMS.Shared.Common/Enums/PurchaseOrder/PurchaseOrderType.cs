using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PurchaseOrder
{
    /// <summary>
    /// Kind of purchase order an action creates (the purchase order
    /// request list creates plain purchase orders).
    /// </summary>
    public enum PurchaseOrderType
    {
        [Description("Purchase Order")]
        PurchaseOrder = 0,
    }
}
