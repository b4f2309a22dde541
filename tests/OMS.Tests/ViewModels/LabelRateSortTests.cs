using OMS.Domain.Enums.ECommerce;
using OMS.Helpers;
using OMS.Models.Shared.EcommerceShippingSchedule;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The label rates a shipping label is bought from, in the order the chosen sort asks for.
/// </summary>
public class LabelRateSortTests
{
    [Fact]
    public void Cheapest_puts_the_lowest_rate_first_and_failed_rates_last()
    {
        var rates = new[]
        {
            new LabelIntegrationGetRatesModel { Rate = 30m, DeliveryDate = new DateTime(2026, 1, 2) },
            new LabelIntegrationGetRatesModel { Rate = 5m, Error = "No service to this address" },
            new LabelIntegrationGetRatesModel { Rate = 12m, DeliveryDate = new DateTime(2026, 1, 9) },
        };

        var sorted = new LabelRateSortHelper().Sort(rates, ECommerceShippingSortType.Cheapest);

        Assert.Equal(new decimal?[] { 12m, 30m, 5m }, sorted.Select(x => x.Rate));
    }
}
