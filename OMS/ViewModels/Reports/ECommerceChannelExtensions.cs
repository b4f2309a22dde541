using System.Collections.Generic;
using System.Linq;
using OMS.ECommerce.Models.Channel;

namespace OMS.ViewModels.Reports;

/// <summary>
/// Helpers the report filters use to turn the selected sales channels into the ids they filter by.
/// </summary>
public static class ECommerceChannelExtensions
{
    /// <summary>
    /// The customer ids linked to the given channels, each once; channels without a customer are
    /// skipped. A null collection gives null.
    /// </summary>
    public static List<long> ExtractCustomerIds(this IEnumerable<ECommerceChannelListItemDto> channels)
    {
        return channels?
            .Where(x => x.CustomerId.HasValue)
            .Select(x => x.CustomerId.Value)
            .Distinct()
            .ToList();
    }
}
