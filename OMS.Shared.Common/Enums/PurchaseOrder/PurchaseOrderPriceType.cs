using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PurchaseOrder
{
    /// <summary>
    /// Which price a new purchase order's lines take (the purchase
    /// order request list creates orders at list price).
    /// </summary>
    public enum PurchaseOrderPriceType
    {
        [Description("List")]
        List = 0,
    }
}
