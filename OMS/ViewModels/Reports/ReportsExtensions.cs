/*
 * Turns a list of selected eCommerce channels into the customer ids they carry, for use as report
 * filter values.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.ECommerce.Models.Channel;

namespace OMS.ViewModels.Reports;

public static class ReportsExtensions
{
    public static IList<long> ExtractCustomerIds(IList<ECommerceChannelListItemDto> selectedChannels)
    {
        var values = new List<long>();

        // A null or empty list gives an empty result, never null.
        if (selectedChannels != null && selectedChannels.Any())
        {
            // Channels without a customer id are skipped, for example ids 4, null and 9 give [4,
            // 9].
            values.AddRange(selectedChannels.Where(s => s.CustomerId.HasValue).Select(s => s.CustomerId.Value)
                .ToArray());
        }

        return values;
    }
}
