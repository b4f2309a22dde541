using System.Collections.ObjectModel;
using System.Reflection;
using OMS.Utils;
using OMS.Domain.Models;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Models.Shared;
using OMS.ViewModels.Email.Dialogs;
using OMS.ViewModels.Email.Dialogs.Models;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The bulk e-mail or SMS dialog: each row is sent to the contacts picked for it.
/// </summary>
public class BulkSendEmailOrSmsJobTests
{
    private const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic;

    [Fact]
    public void Send_composes_each_rows_email_to_its_picked_contacts()
    {
        // The constructors' parameter types need WPF, which does not load here; the fields Send reads are laid as the start
        // lays them: one customer row with two contacts picked.
        var dialog = LaidViewModels.Lay<BulkSendEmailOrSmsDialogViewModel>();
        var row = LaidViewModels.Lay<BulkSendEmailOrSmsDialogItemViewModel>();
        row.ParentViewModel = dialog;
        row.Model = new BulkSendEmailOrSmsDialogItemModel { CustomerId = 3, OrderId = 40 };
        row.SelectedEmailContacts = new ObservableCollection<IContactCardShortModel>
        {
            new CustomerContactCardShortModel { Email = "ann@shop.com" },
            new CustomerContactCardShortModel { Email = "bob@shop.com" },
        };
        typeof(BulkSendEmailOrSmsDialogViewModel).GetField("_items", Hidden)!
            .SetValue(dialog, new ObservableRangeCollection<BulkSendEmailOrSmsDialogItemViewModel>(new[] { row }));

        var emails = (IList<EmailModel>)typeof(BulkSendEmailOrSmsDialogViewModel).GetMethod("ComposeEmails", Hidden)!.Invoke(dialog, null)!;

        var email = Assert.Single(emails);
        Assert.Equal("ann@shop.com", email.To);
        Assert.Equal(new[] { "bob@shop.com" }, email.Copy);
    }

    [Fact]
    public void An_sms_row_is_sent_to_its_picked_phones()
    {
        var row = LaidViewModels.Lay<BulkSendEmailOrSmsDialogItemViewModel>();
        row.SelectedPhoneContacts = new ObservableCollection<IContactCardShortModel>
        {
            new CustomerContactCardShortModel { Phone = "5550100" },
            new CustomerContactCardShortModel { Phone = "5550101" },
        };

        Assert.Equal(new[] { "5550100", "5550101" }, row.PhoneContactCardTo?.Split(';').Select(x => x.Trim()));
    }
}
