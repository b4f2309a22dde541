using OMS.Models.Shared.Crm.Inventory;
using OMS.Models.Shared.Crm.OfferCatalog;
using OMS.ViewModels.CrmInventoryOverview.DetailedPanels;
using OMS.ViewModels.CrmInventoryOverview.Helpers;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// CRM inventory pricing: the saved catalog's refresh comparison and the bulk pricing panel's Cancel. The panel's
/// constructor parameter types need WPF, which does not load here; it is laid without it.
/// </summary>
public class CrmInventoryPricingTests
{
    [Fact]
    public void SavedCatalogRefresh_CurrentRateIsTheLiveSuggestedPrice()
    {
        var live = new CRMInventoryItemDto { Id = 5, SuggestedPrice = 12.50m, CasePrice = 30m };
        var saved = new OfferCatalogLineDto { Id = 1, ItemId = 5 };

        var comparison = new SavedCatalogLineMapper().BuildComparison(saved, live, null);

        Assert.Equal(12.50m, comparison.CurrentRate);
        Assert.Equal(30m, comparison.CurrentPrice);
    }

    [Fact]
    public void NetPercent_OfAReturnedQuantityIsTheUnitPricesMargin()
    {
        var item = new CRMInventoryItemDto { SuggestedPrice = 10m, Cost = 8m, SuggestedQty = -2m };

        Assert.Equal(20m, item.NetPercent);
    }

    [Fact]
    public void BulkPricing_CancelClearsTheEnteredPercent()
    {
        var panel = LaidViewModels.Lay<BulkPricingDetailedPanelViewModel>();
        panel.Percent = 15m;

        panel.CancelCommand.Execute(null);

        Assert.Null(panel.Percent);
        Assert.False(panel.AmountOk);
    }
}
