using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// What a shipping list lock covers: the one shipping order, or it and its related shipping orders.
/// </summary>
public enum OrderLockType
{
    [Description("Shipping Order")]
    ShippingOrder = 0,

    [Description("Related Shipping Orders")]
    RelatedShippingOrders = 1,
}
