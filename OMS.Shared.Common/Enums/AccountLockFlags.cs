/*
 * Defines account lock areas as bit flags with distinct powers of two, so OrderEntry | Shipping is
 * 3 and None is 0.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums;

[Flags]
public enum AccountLockFlags
{
    None = 0,
    [Name("Order Entry")]
    [Description("Order Entry")]
    OrderEntry = 1,
    [Name("Shipping")]
    [Description("Shipping")]
    Shipping = 2,
    [Name("Item Back Order")]
    [Description("Item Back Order")]
    ItemBackOrder = 4,
}
