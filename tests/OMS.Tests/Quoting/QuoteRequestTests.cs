using System.Reflection;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using MireDex.Client.Utils;
using OMS.Core.Base.Events;
using OMS.Core.Managers;
using OMS.Quoting.Mappers;
using OMS.Quoting.Models.ApproveQuote;
using OMS.Quoting.Models.CustomerPrice;
using OMS.Quoting.Models.Enums;
using OMS.Quoting.Models.PreQuote;
using OMS.Quoting.Services;
using OMS.Quoting.ViewModels.ApproveQuote;
using OMS.Quoting.ViewModels.PreQuote;
using OMS.Quoting.ViewModels.RequestedItems;
using OMS.Remote.Services;
using OMS.Remote.Services.Item;
using OMS.Tests.Remote;
using OMS.Tests.ViewModels;
using OMS.Tests.Views;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using Xunit;

namespace OMS.Tests.Quoting;

public class QuoteRequestTests
{
    // Compare pricing opened from a pre-quote or the requested items, Save: as on the sale order, the choice is stored as
    // a quote for PO only for a vendor quote; a plain comparison stores nothing.
    [Theory]
    [InlineData(typeof(PreQuoteEditViewModel))]
    [InlineData(typeof(RequestedItemsEditViewModel))]
    public async Task Compare_pricing_save_stores_a_quote_for_PO_only_for_a_vendor_quote(Type screen)
    {
        using var http = new HttpTest();
        var sent = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        http.RespondWith(() => { sent.TrySetResult(); return new StringContent("{\"Model\":true}"); });
        FlurlHttp.Clients.UseNewtonsoft();
        // The constructor's parameter types need WPF, which does not load here; the service the handler calls is laid.
        var viewModel = typeof(LaidViewModels).GetMethod(nameof(LaidViewModels.Lay))!.MakeGenericMethod(screen).Invoke(null, [null])!;
        screen.GetField("_quotingService", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(viewModel, new QuotingService(null!, null!, RemoteServiceTests.Client("QuoteRequestTests")));
        var saved = screen.GetMethod("ComparePricing_Saved", BindingFlags.Instance | BindingFlags.NonPublic)!;
        GenericEventArgs<CheckPriceCostModel> Choice(CheckPriceCostType type) => new(new CheckPriceCostModel(0, 9, type, [], [], [], null, null, null,
            default, default, new ApproveTenderOrderModel()));

        // The handler hands its call on without awaiting it; the first call answered is awaited, and a plain comparison's,
        // handled first, would have been answered before it.
        saved.Invoke(viewModel, [null, Choice(CheckPriceCostType.RegularComparisonOrder)]);
        saved.Invoke(viewModel, [null, Choice(CheckPriceCostType.VendorQuote)]);
        await sent.Task.WaitAsync(TimeSpan.FromSeconds(10));

        Assert.EndsWith("/SaveQuoteRequestForPo", Assert.Single(http.CallLog).Request.Url.Path);
    }

    // Approve quote ("Compare" on a quote request or in vendor quoting management) loads the request its opener hands under
    // "InputParameter" and builds its rows from it, after its vendors and before its totals. Each row lays a WPF collection
    // view, which does not load here: the load runs to its end on a request of no rows, into collections that tell no grid,
    // and the rows' building is read from its IL.
    [Fact]
    public async Task Approve_quote_opens_with_the_rows_and_totals_of_the_request_it_was_handed()
    {
        using var http = new HttpTest();
        FlurlHttp.Clients.UseNewtonsoft();
        http.RespondWith("{\"Model\":{\"SaleOrderId\":4,\"Vendors\":[],\"RequestedItems\":[]}}").RespondWith("{\"List\":[]}").RespondWith("{\"List\":[]}");
        var client = RemoteServiceTests.Client("QuoteRequestTests");
        var approve = LaidViewModels.Lay<ApproveQuoteEditViewModel>(new ViewParams { ["InputParameter"] = new CreateQuoteRequestModel { QuoteRequestId = 9 } });
        typeof(BaseViewModel).GetMethod("InitViewParams", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(approve, null);
        void Set(string field, object value) => typeof(ApproveQuoteEditViewModel).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(approve, value);
        Set("_quotingService", new QuotingService(null!, new ApproveQuoteMapper(), client));
        Set("_vendorItemsService", new VendorItemsService(null!, client, null!));
        Set("_unitOfMeasureManager", new UnitOfMeasureManager(null!, null!, new ItemService(client, null!, null!, null!, null!, null!, null!, null!), null!, null!));
        approve.Vendors = new Untold<ApproveVendorQuoteViewModel>();
        approve.RequestedItems = new Untold<ApproveQuoteRequestItemViewModel>();

        await approve.Refresh();

        Assert.Equal("9", http.CallLog[0].Request.Url.QueryParams.FirstOrDefault("quoteRequestId")?.ToString());
        Assert.Equal(4L, approve.SaleOrderId);
        Assert.Equal(OMS.Quoting.Resources.Dictionary.NoDate, approve.ConfirmedDeliveryDateAndTime);
        using var calls = new MethodCalls("OMS.Quoting.dll");
        var load = calls.Bodies(calls.Type(typeof(ApproveQuoteEditViewModel).FullName!), "Refresh").Select(body => calls.Calls(body).Select(call => call.Name).ToList())
            .First(names => names.Contains("InitVendors"));
        Assert.InRange(load.IndexOf("InitRequestedItems"), load.IndexOf("InitVendors") + 1, load.IndexOf("CalculateTotal") - 1);
    }

    /// <summary>A grid's collection that tells no grid of its changes (that needs WPF, which does not load here).</summary>
    private class Untold<T> : ObservableRangeCollection<T>
    {
        protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e) { }
    }

    // The pre-quote screen adds a vendor once per requested item; the request must reach each vendor once,
    // at each address once.
    [Fact]
    public void Request_keeps_each_vendor_and_each_address_once()
    {
        var request = new CreateQuoteRequestModel();
        request.AddItem(new QuoteRequestItemVendorsSaveModel { ItemId = 1, Qty = 2, VendorIds = new long[] { 7, 8 } });
        request.AddItem(new QuoteRequestItemVendorsSaveModel { ItemId = 2, Qty = 5, VendorIds = new long[] { 7 } });

        var first = new VendorModel { VendorId = 7, Message = "first" };
        first.AddEmailsIfNotExist(new[] { "a@v.test", "b@v.test" });
        first.AddEmailsIfNotExist(new[] { "b@v.test", "c@v.test" });
        request.AddVendorIfNotExist(first);
        request.AddVendorIfNotExist(new VendorModel { VendorId = 8 });
        request.AddVendorIfNotExist(new VendorModel { VendorId = 7, Message = "second" });

        Assert.Equal(new long[] { 7, 8 }, request.Vendors.Select(v => v.VendorId));
        Assert.Equal("first", request.Vendors[0].Message);
        Assert.Equal(new[] { "a@v.test", "b@v.test", "c@v.test" }, request.Vendors[0].SendTo);
        Assert.Equal(new long[] { 1, 2 }, request.QuoteRequestItemVendorsSave.Select(i => i.ItemId));
    }
}
