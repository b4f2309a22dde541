using OMS.Quoting.Models.PreQuote;
using Xunit;

namespace OMS.Tests.Quoting;

public class QuoteRequestTests
{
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
