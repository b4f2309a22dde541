/*
 * A flag set of order areas to lock: OrderEntry | Shipping is 3, and None is zero.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums;

[Flags]
public enum OrderLockFlags
{
    None = 0,

    [Name("Order Entry")]
    [Description("Order Entry")]
    OrderEntry = 1 << 0,

    [Name("Shipping")]
    [Description("Shipping")]
    Shipping = 1 << 1,
}
