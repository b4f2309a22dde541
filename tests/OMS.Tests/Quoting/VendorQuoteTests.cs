using System.Collections.ObjectModel;
using System.Reflection;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using Newtonsoft.Json.Linq;
using OMS.Quoting.Models.VendorQuote;
using OMS.Quoting.ViewModels.VendorQuote;
using OMS.Remote.Services;
using OMS.Tests.Remote;
using OMS.Tests.ViewModels;
using OMS.ViewModels.Core.Base;
using Xunit;

namespace OMS.Tests.Quoting;

public class VendorQuoteTests
{
    // A vendor quote with one line the vendor priced and one it left without a rate, Update price: only the priced line's
    // cost is written to the vendor's items; the other keeps its stored price.
    [Fact]
    public async Task Update_price_writes_no_cost_for_a_line_without_a_vendor_rate()
    {
        using var http = new HttpTest();
        FlurlHttp.Clients.UseNewtonsoft();
        http.RespondWith("{\"Model\":true}");
        var priced = new VendorQuoteItemModel { ItemId = 11, UnitOfMeasureId = 1, VendorRate = 2.5m };
        var unpriced = new VendorQuoteItemModel { ItemId = 12, UnitOfMeasureId = 1 };
        // The screen's load lays each line's view model over its model; its Model setter revalidates over WPF-typed
        // attributes, which do not load here, so the models are laid as the load leaves them.
        static void Set<T>(object target, string field, object value) =>
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(target, value);
        VendorQuoteItemViewModel Line(VendorQuoteItemModel model)
        {
            var line = LaidViewModels.Lay<VendorQuoteItemViewModel>();
            Set<EditViewModel<VendorQuoteItemModel>>(line, "_model", model);
            return line;
        }
        var quote = LaidViewModels.Lay<VendorQuoteEditViewModel>();
        Set<EditViewModel<VendorQuoteModel>>(quote, "_model", new VendorQuoteModel { VendorId = 3, Items = [priced, unpriced] });
        Set<VendorQuoteEditViewModel>(quote, "_items", new ObservableCollection<VendorQuoteItemViewModel> { Line(priced), Line(unpriced) });
        Set<VendorQuoteEditViewModel>(quote, "_vendorItemsService", new VendorItemsService(null!, RemoteServiceTests.Client("VendorQuoteTests"), null!));

        await quote.UpdatePriceCommand.ExecuteAsync();

        var sent = JObject.Parse(Assert.Single(http.CallLog).RequestBody);
        Assert.Equal(new[] { (11L, 2.5m) }, sent["ItemPrices"]!.Select(x => ((long)x["ItemId"]!, (decimal)x["VendorCost"]!)));
    }
}
