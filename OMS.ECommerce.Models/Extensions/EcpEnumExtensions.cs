/*
 * Maps the remote Ecp address rate class onto the shared address classification.
 */
using OMS.ECommerce.Models.EcpRemoteApi.Orders;
using OMS.Shared.Common.Enums;

namespace OMS.ECommerce.Models.Extensions;

public static class EcpEnumExtensions
{
    public static AddressClassificationType MapEcpAddressRateClass(this EcpOrderAddressRateClass value)
    {
        switch (value)
        {
            case EcpOrderAddressRateClass.Residential:
                return AddressClassificationType.Residential;
            case EcpOrderAddressRateClass.Commercial:
                return AddressClassificationType.Commercial;
            // None, and any value without its own case, including undefined numbers cast to the
            // enum, maps to Unknown.
            case EcpOrderAddressRateClass.None:
            default:
                return AddressClassificationType.Unknown;
        }
    }
}
