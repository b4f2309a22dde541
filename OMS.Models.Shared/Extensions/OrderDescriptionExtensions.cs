/*
 * Picks the description to show by default from a list of order descriptions.
 */
using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.Extensions;

public static class OrderDescriptionExtensions
{
    public static string GetDefaultDescription(this IList<OrderDescriptionDto> descriptions)
    {
        if (descriptions == null || descriptions.Count == 0)
        {
            return null;
        }

        // Uses the first entry flagged ShowAsDefault. If no entry is flagged, or the flagged
        // entry's Description is null, it falls back to the first entry's Description.
        return descriptions.FirstOrDefault(x=>x.ShowAsDefault)?.Description ?? descriptions.FirstOrDefault()?.Description;
    }
}
