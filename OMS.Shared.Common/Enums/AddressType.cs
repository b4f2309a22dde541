/*
 * Lists address roles: the first three take 0 to 2, then None is 6, System 11 and MainAddress 12.
 * ShippingAddress displays as "Shipping".
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

public enum AddressType
{
    [Description("Billing")]
    Billing,

    [Description("Shipping")]
    ShippingAddress,

    [Description("Third Party Shipping Address")]
    ThirdPartyShippingAddress,

    [Description("None")]
    None = 6,
    [Description("System")]
    System = 11,
    [Description("Main Address")]
    MainAddress = 12,
}
