using System.Collections.ObjectModel;
using System.Reflection;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Email;
using OMS.Remote.Mappers.Vendor;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Item.Pricing;
using OMS.Tests.Remote;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.Vendor;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.CrmInventoryOverview.Dialogs;
using OMS.ViewModels;
using OMS.ViewModels.Customer;
using OMS.ViewModels.Customer.CustomerEditViewModel.LinkedItems;
using OMS.ViewModels.Customer.ExcelUpload;
using OMS.ViewModels.Customer.Models;
using OMS.ViewModels.Dictionary.DocumentTag;
using OMS.ViewModels.DocumentTags.Dialogs;
using OMS.ViewModels.Vendor;
using OMS.ViewModels.Vendor.ContactCard;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// Customer, vendor and CRM jobs whose inputs reach what the screen stores or shows: the merge's main record, a vendor
/// e-mail setting's contact, the vendor's billing zone, the export's "Select all", the document tag's "Allow next step" and the assign tag
/// dialog's search. The constructors' parameter types need WPF, which does not load here; each view model's fields that
/// the path uses are laid as the constructor and the start lay them.
/// </summary>
public class CustomerVendorJobTests
{
    [Fact]
    public void Merge_ChoosingARowAsMainMakesItTheMergesMainAndClearsTheOther()
    {
        var dialog = LaidViewModels.Lay<MergeCustomersDialogViewModel>();
        var first = Row(dialog, 11);
        var second = Row(dialog, 12);
        typeof(MergeCustomersDialogViewModel).GetField("_rows", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(dialog, new ObservableRangeCollection<MergeCustomerRowViewModel>(new[] { first, second }));

        first.IsMain = true;
        second.IsMain = true;

        Assert.Equal(12, dialog.MainCustomerId);
        Assert.False(first.IsMain);
        Assert.True(second.IsMain);
    }

    [Fact]
    public void VendorEmailSetting_PickingAContactGoesIntoTheVendorsSaveRequest()
    {
        var setting = LaidViewModels.Lay<VendorContactCardEmailSettingViewModel>();
        SetModel(setting, new VendorContactCardEmailSettingModel());
        var card = LaidViewModels.Lay<VendorContactCardItemViewModel>();
        var cardModel = new VendorContactCardModel { Id = 7 };
        SetModel(card, cardModel);
        // The vendor card as its start lays it: the edit with its model, the contacts with their groups and settings.
        var vendor = LaidViewModels.Lay<VendorManagementViewModel>();
        vendor.VendorEdit = LaidViewModels.Lay<VendorEditViewModel>();
        SetModel(vendor.VendorEdit, new VendorModel());
        vendor.ContactCards = LaidViewModels.Lay<VendorContactCardViewModel>();
        vendor.ContactCards.ContactCardModels = new ObservableRangeCollection<VendorContactCardItemViewModel>(new[] { card });
        vendor.ContactCards.ContactGroups = new ObservableRangeCollection<VendorContactGroupViewModel>();
        vendor.ContactCards.ContactCardEmailSettings = new ObservableRangeCollection<VendorContactCardEmailSettingViewModel>(new[] { setting });

        setting.SelectedCard = card;

        var saved = (VendorSaveModel)typeof(VendorManagementViewModel).GetMethod("Register", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(vendor, null)!;
        var sent = Assert.Single(saved.VendorContactCardEmailSettings);
        Assert.Equal(7, sent.VendorContactCardId);
        Assert.Equal(cardModel.IdForSave, sent.VendorContactCardIdForSave);
    }

    [Fact]
    public void VendorEdit_PickedBillingZoneGoesIntoTheSaveRequest()
    {
        var vendor = LaidViewModels.Lay<VendorManagementViewModel>();
        vendor.VendorEdit = LaidViewModels.Lay<VendorEditViewModel>();
        SetModel(vendor.VendorEdit, new VendorModel());
        vendor.ContactCards = LaidViewModels.Lay<VendorContactCardViewModel>();
        vendor.ContactCards.ContactCardModels = new ObservableRangeCollection<VendorContactCardItemViewModel>();
        vendor.ContactCards.ContactGroups = new ObservableRangeCollection<VendorContactGroupViewModel>();
        vendor.ContactCards.ContactCardEmailSettings = new ObservableRangeCollection<VendorContactCardEmailSettingViewModel>();

        vendor.VendorEdit.BillingAddressZone = new OMS.Models.Shared.Base.NameDto { Id = 5, Name = "North" };

        var saved = (VendorSaveModel)typeof(VendorManagementViewModel).GetMethod("Register", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(vendor, null)!;
        Assert.Equal(5, saved.Vendor.BillingAddressZoneId);
    }

    [Fact]
    public void ExportFile_SelectAllTicksEveryColumn()
    {
        var dialog = LaidViewModels.Lay<ExportFileConfiguratorDialogViewModel>();
        dialog.Items = new ObservableCollection<ExportFileConfiguratorItemViewModel>
        {
            new() { ColumnKey = "Name" },
            new() { ColumnKey = "Price" },
        };

        dialog.SelectAll = true;

        Assert.All(dialog.Items, item => Assert.True(item.Selected));
    }

    [Fact]
    public void DocumentTag_AllowNextStepOnATagWithNoneChoosesTheOptionalMode()
    {
        var editor = LaidViewModels.Lay<DocumentTagEditViewModel>();
        SetModel(editor, new DocumentTagDto { NextStepMode = NextStepMode.No });
        editor.NextTagChips = new ObservableRangeCollection<NextTagChipModel>(new[] { new NextTagChipModel { Id = 4, IsSelected = true } });

        editor.AllowNextStep = true;

        Assert.Equal(NextStepMode.Optional, editor.NextStepMode);
        var saved = editor.BuildSaveModel();
        Assert.Equal(NextStepMode.Optional, saved.NextStepMode);
        Assert.Equal([4L], saved.AllowedNextTagIds);
    }

    [Fact]
    public void AssignDocumentTag_TypingFiltersTheListedTags()
    {
        var dialog = LaidViewModels.Lay<AssignDocumentTagDialogViewModel>();
        var raised = new List<string>();
        dialog.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

        dialog.AvailableTags = [new AssignTagRowModel { Id = 1, Name = "Urgent" }, new AssignTagRowModel { Id = 2, Name = "Done" }];
        Assert.Contains(nameof(dialog.FilteredTags), raised);

        raised.Clear();
        dialog.SearchTerm = "urg";

        Assert.Contains(nameof(dialog.FilteredTags), raised);
        Assert.Equal([1L], dialog.FilteredTags.Select(t => t.Id));
    }

    [Fact]
    public void SendEmail_AddNewContactCardPutsTheAddedContactIntoTheToAddressesSent()
    {
        using var http = new HttpTest();
        FlurlHttp.Clients.UseNewtonsoft();
        var email = LaidViewModels.Lay<OMS.ViewModels.SendEmailViewModel>();
        SetModel(email, new SendEmailModel { PageType = OMS.Domain.Enums.PageType.Invoices, CustomerId = 3 });
        typeof(OMS.ViewModels.SendEmailViewModel).GetField("_customerService", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(email, new CustomerService(null, null, null, null, RemoteServiceTests.Client("CustomerVendorJobTests"), null, null, null, null, null));
        email.ContactCards = [];
        email.SelectedContactCardTo = [new CustomerContactCardShortModel { Email = "a@x.com" }];
        http.RespondWith("{\"List\":[{\"Id\":5,\"Email\":\"b@x.com\",\"SaleOrder\":true}]}");

        // The customer's new contact card is looked up as the command returns, and Send reads the To text.
        email.AddNewContactCardCommand.Execute(null);

        Assert.True(SpinWait.SpinUntil(() => email.SelectedContactCardTo.Count == 2 && email.ContactCardTo == "a@x.com; b@x.com", 5000), email.ContactCardTo);
    }

    [Fact]
    public async Task VendorContacts_ACardInAGroupLoadsWithItsGroupsSaveKey()
    {
        // The vendor's contacts tab matches each card's groups to the vendor's groups by that key, and Save sends it back.
        using var http = new HttpTest();
        FlurlHttp.Clients.UseNewtonsoft();
        var key = Guid.NewGuid();
        http.RespondWith($"{{\"List\":[{{\"Id\":7,\"VendorContactGroups\":[{{\"Id\":2,\"IdForSave\":\"{key}\"}}]}}]}}");

        var cards = await new VendorService(new VendorMapper(null!, null!), null!, RemoteServiceTests.Client("CustomerVendorJobTests")).GetContactCards(5);

        Assert.Equal(key, Assert.Single(Assert.Single(cards).GroupInfos).IdForSave);
    }

    private static MergeCustomerRowViewModel Row(MergeCustomersDialogViewModel dialog, long id)
    {
        var row = LaidViewModels.Lay<MergeCustomerRowViewModel>();
        SetModel(row, new MergeCustomersRowModel { Id = id, Name = "Customer " + id });
        row.ParentViewModel = dialog;
        return row;
    }


    /// <summary>
    /// Import customer contacts: what the bulk save's poll writes (counts, message, end) tells the dialog's view. The poll
    /// itself reaches WPF's message box, which does not load here, so its writes are made as it makes them.
    /// </summary>
    [Fact]
    public void BulkSaveCustomerContacts_ThePollsProgressReachesTheView()
    {
        var dialog = LaidViewModels.Lay<BulkSaveCustomerContactsUploadViewModel>();
        var changed = new List<string>();
        dialog.PropertyChanged += (_, e) => changed.Add(e.PropertyName);

        foreach (var (name, value) in new (string, object)[] { ("CompletedItemsCount", 4L), ("AllItemsCount", 4L), ("ProgressMessage", "Operation Completed"), ("Processing", true), ("Completed", true) })
            typeof(BulkSaveUploadViewModel<CustomerContactsExcelInfo>).GetProperty(name)!.SetValue(dialog, value);

        Assert.Equal(["CompletedItemsCount", "AllItemsCount", "ProgressMessage", "Processing", "Completed"], changed);
    }

    /// <summary>
    /// Customer item pricing: the custom price action saved for a selected item whose loaded price settings hold no Custom
    /// entry skips that item, as the price level and discount actions do, instead of failing the whole save.
    /// </summary>
    [Fact]
    public void AssignCustomPrice_AnItemWithoutACustomPriceSettingIsSkipped()
    {
        var panel = LaidViewModels.Lay<OMS.ViewModels.Customer.CustomerEditViewModel.ItemPricing.AssignPriceDetailedPanelViewModel<CustomerLinkedItemViewModel, CustomerLinkedItemModel>>();
        var item = LaidViewModels.Lay<CustomerLinkedItemViewModel>();
        SetModel(item, new CustomerLinkedItemModel { SelectedPriceLevelType = PriceLevelType.PriceLevelA, PriceSettings = [new ItemPriceLevelDto { PriceLevelType = PriceLevelType.PriceLevelA }] });

        var error = Record.Exception(() => panel.GetType().GetMethod("AssignCustomPrice", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(panel, [item]));

        Assert.True(error is null, $"Assigning the custom price threw: {error?.InnerException ?? error}");
        Assert.Equal(PriceLevelType.PriceLevelA, item.SelectedPriceLevelType);
    }

    private static void SetModel<TModel>(EditViewModel<TModel> viewModel, TModel model)
        => typeof(EditViewModel<TModel>).GetField("_model", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(viewModel, model);

    /// <summary>Import customers: Clear filter before any file is uploaded leaves an empty list.</summary>
    [Fact]
    public void ImportCustomers_ClearFilterBeforeAnUploadShowsNoRows()
    {
        var panel = LaidViewModels.Lay<OMS.ViewModels.Customer.DetailedPanels.ImportCustomersDetailedPanelViewModel>();

        var error = Record.Exception(() => typeof(OMS.ViewModels.Customer.DetailedPanels.ImportCustomersDetailedPanelViewModel)
            .GetMethod("ClearFilter", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(panel, null));

        Assert.True(error is null, $"Clear filter on an empty import threw: {error?.InnerException ?? error}");
        Assert.Empty(panel.FilteredItems);
    }
}
