using System.Reflection;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Customer.CustomerEditViewModel.Contacts;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The customer editor's contact card picker: the name a new card is stored under. The constructor's parameter types
/// need WPF, which does not load here; the new card is laid as the constructor lays it.
/// </summary>
public class CustomerContactCardTests
{
    [Fact]
    public void NewCardWithAClearedTitleIsNamedAfterItsPhone()
    {
        var selection = LaidViewModels.Lay<ContactCardSelectionViewModel>();
        var card = LaidViewModels.Lay<ContactCardItemViewModel>();
        typeof(EditViewModel<CustomerContactCardModel>).GetField("_model", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(card, new CustomerContactCardModel { Title = "", Phone = "555-0100" });
        typeof(ContactCardSelectionViewModel).GetField("_newContactCard", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(selection, card);

        var stored = selection.GetNewContactCard();

        Assert.Equal("555-0100", stored.Model.ContactName);
    }
}
