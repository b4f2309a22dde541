using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// The ShippingAddress member is labelled just "Shipping" in its description.
/// </summary>
public enum AddressType
{
    [Description("Billing")]
    Billing,

    [Description("Shipping")]
    ShippingAddress,

    [Description("Third Party Shipping Address")]
    ThirdPartyShippingAddress
}
