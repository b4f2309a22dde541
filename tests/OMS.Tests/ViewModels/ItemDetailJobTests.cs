using System.Reflection;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using OMS.Models.Shared.Item.Item;
using OMS.Remote.Services.Item;
using OMS.Server.Core.DataContracts;
using OMS.Tests.Remote;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Item;
using OMS.ViewModels.Item.ItemPriceHistory;
using OMS.ViewModels.Item.ItemVariation;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The jobs of the item editor's detail parts whose view models run here. The constructors' parameter types need WPF,
/// which does not load here; the fields each path uses are laid as the constructor and the start lay them.
/// </summary>
public class ItemDetailJobTests : IDisposable
{
    private const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic;

    private readonly HttpTest _http = new();

    public ItemDetailJobTests()
    {
        FlurlHttp.Clients.UseNewtonsoft();
    }

    public void Dispose() => _http.Dispose();

    private static ItemService Service() =>
        new(RemoteServiceTests.Client("ItemDetailJobTests"), null!, null!, null!, null!, null!, null!, null!);

    [Fact]
    public async Task Prices_converted_to_a_new_price_unit_go_back_to_the_levels_they_came_from()
    {
        // A store's empty level ahead of its priced ones: the converted A and B go onto the priced levels.
        _http.RespondWith("{\"List\":[{\"WarehouseId\":3,\"SalesPriceA\":120,\"SalesPriceB\":96}]}");
        var edit = LaidViewModels.Lay<ItemEditViewModel>();
        typeof(EditViewModel<ItemDto>).GetField("_model", Hidden)!.SetValue(edit, new ItemDto { SalesPriceUnitOfMeasure = new UnitOfMeasureDto { Id = 9 } });
        typeof(ItemEditViewModel).GetField("_itemService", Hidden)!.SetValue(edit, Service());
        typeof(ItemEditViewModel).GetField("_lastUom", Hidden)!.SetValue(edit, new UnitOfMeasureDto { Id = 8 });
        ItemPriceLevelViewModel Level(decimal? price)
        {
            var level = LaidViewModels.Lay<ItemPriceLevelViewModel>();
            level.ParentViewModel = edit;
            level.WarehouseId = 3;
            typeof(ItemPriceLevelViewModel).GetField("_sellingPrice", Hidden)!.SetValue(level, price);
            typeof(ItemPriceLevelViewModel).GetField("_isEmptyItem", Hidden)!.SetValue(level, price == null);
            return level;
        }
        var empty = Level(null);
        var a = Level(10);
        var b = Level(8);
        typeof(ItemEditViewModel).GetField("_itemPriceLevels", Hidden)!.SetValue(edit, new ObservableRangeCollection<ItemPriceLevelViewModel>([empty, a, b]));

        typeof(ItemEditViewModel).GetMethod("ConvertPrices", Hidden)!.Invoke(edit, null);
        for (var wait = 0; wait < 100 && a.SellingPrice == 10 && b.SellingPrice == 8; wait++)
        {
            await Task.Delay(20);
        }

        Assert.Null(empty.SellingPrice);
        Assert.Equal(120m, a.SellingPrice);
        Assert.Equal(96m, b.SellingPrice);
    }

    [Fact]
    public async Task A_customers_price_history_lists_that_customers_invoices_as_the_current_customers()
    {
        // A linked customer row's price history: customer 5's invoice in the current customer's list, customer 6's in the other.
        _http.RespondWith("{\"List\":[{\"Id\":1,\"CustomerId\":5},{\"Id\":2,\"CustomerId\":6}]}");
        var history = LaidViewModels.Lay<ItemPriceHistoryViewModel>();
        typeof(ItemPriceHistoryViewModel).GetField("_itemService", Hidden)!.SetValue(history, Service());

        await (Task)typeof(ItemPriceHistoryViewModel).GetMethod("InitData", Hidden)!.Invoke(history, [new CustomerItemInvoiceRequestModel { CustomerId = 5, ItemId = 7 }])!;

        Assert.Equal([1L], history.CurrentCustomerInvoiceItems.Select(x => x.Id!.Value));
        Assert.Equal([2L], history.InvoiceItems.Select(x => x.Id!.Value));
    }

    [Fact]
    public void A_variation_option_with_unhandled_errors_is_not_valid()
    {
        // The variations editor's IsValid asks each option, so one with unhandled errors fails it.
        var option = LaidViewModels.Lay<ItemVariationOptionEditViewModel>();
        typeof(EditViewModel<ItemVariationOptionContract>).GetField("_model", Hidden)!.SetValue(option, new ItemVariationOptionContract { Text = "Red" });
        option.HasUnhandledErrors = true;

        Assert.False(option.IsValid());
    }
}
