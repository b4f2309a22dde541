using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PurchaseOrder;

/// <summary>
/// How a purchase order line is tied to an order connected to it: SpecificQty is a fixed
/// quantity set aside for that order.
/// </summary>
public enum ConnectedObjectLabel
{
    [Description("Specific Qty")]
    SpecificQty = 0,
}
