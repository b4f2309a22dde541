/*
 * Sorts label rates so usable ones come first, then those with an unavailable reason, then those
 * with an error; within each group they go by price for Cheapest, otherwise by delivery date, then
 * by carrier and service name.
 */
using OMS.Domain.Enums.ECommerce;
using OMS.Models.Shared.EcommerceShippingSchedule;

namespace OMS.Helpers;

public class LabelRateSortHelper : ILabelRateSortHelper
{
    public IList<LabelIntegrationGetRatesModel> Sort(IEnumerable<LabelIntegrationGetRatesModel> rates,
        ECommerceShippingSortType sortBy)
    {
        var ordered = rates
            .OrderBy(x => !string.IsNullOrWhiteSpace(x.Error))
            .ThenBy(x => x.UnavailableReason != 0);

        // Undated rates are moved after dated ones, because ordering by the nullable date alone
        // would put null dates first.
        return [.. (sortBy == ECommerceShippingSortType.Cheapest
                ? ordered
                    .ThenBy(x => x.Rate)
                : ordered
                    .ThenBy(x => !x.DeliveryDate.HasValue)
                    .ThenBy(x => x.DeliveryDate))
            .ThenBy(x => x.Carrier?.Name)
            .ThenBy(x => x.ServiceType?.Name)];
    }
}
