using System.Reflection;
using MireDex.Client.Utils;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Domain.Models.VendorItems;
using OMS.Quoting.ViewModels.RequestForQuote;
using OMS.Shared.Common.Enums.Vendor;
using OMS.Tests.ViewModels;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Navigation;
using Xunit;

namespace OMS.Tests.Quoting;

public class RequestForQuoteTests
{
    // A row the request for quote loaded, as MapSearchResultToItems lays it (its vendor picked by nobody), Add new contact:
    // the contact card opens for the row's vendor and the new contact's e-mail becomes a recipient.
    [Fact]
    public async Task Add_new_contact_on_a_loaded_row_opens_the_card_for_the_rows_vendor()
    {
        var viewParams = new ViewParams();
        var row = LaidViewModels.Lay<RequestForQuoteListItemViewModel>(viewParams);
        var answer = new DialogResult { OutputResult = new VendorContactCardEditResult { ContactCard = new VendorContactCardModel { Email = "new@acme.test" } } };
        typeof(RequestForQuoteListItemViewModel).GetField("_navigationExplorer", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(row, DimensionListJobTests.Recorder.Of<INavigationExplorer>(answer, []));
        row.Model = new RequestForQuotePreferredVendorModel { VendorId = 7, VendorName = "Acme", GroupType = VendorItemGroupType.Item, VendorEmails = ["a@acme.test"] };
        // Its start (Initialize) validates over WPF-typed attributes, which do not load here; its own step maps the contacts.
        typeof(RequestForQuoteListItemViewModel).GetMethod("MapVendorContacts", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)!.Invoke(row, null);

        await row.AddNewContactCommand.ExecuteAsync();

        Assert.Equal(7L, ((VendorCreateContactCardModel)viewParams["InputParameter"]).VendorId);
        Assert.Contains("new@acme.test", row.SelectedVendorContacts);
    }
}
