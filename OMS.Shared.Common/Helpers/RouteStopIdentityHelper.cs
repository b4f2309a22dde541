/*
 * Builds "c{customerId}|a{normalized address}" as a stop key, or an empty string when the customer
 * id is missing or the normalized address is empty.
 */
using OMS.Shared.Common.Models.Address;

namespace OMS.Shared.Common.Helpers;

public static class RouteStopIdentityHelper
{
    public static string BuildStopKey(long? customerId, OrderAddressDto address)
    {
        if (!customerId.HasValue)
        {
            return string.Empty;
        }

        var normalized = AddressHelper.NormalizeAddress(address);

        return normalized.Length == 0 ? string.Empty : $"c{customerId.Value}|a{normalized}";
    }
}
