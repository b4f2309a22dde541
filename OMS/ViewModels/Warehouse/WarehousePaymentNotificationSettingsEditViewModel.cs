/*
 * Edits a warehouse's notification settings for payments made by link: whether the customer, the
 * sales rep and a user are notified, who receives the mail, which email templates are used, and
 * the sender block for the PaymentCreatedByLink event. Most properties read and write straight
 * through Model, so edits land in the DTO, and each on/off switch re-validates the fields that
 * depend on it. InitializeInternal loads mailboxes and users, seeds the selections from the
 * model's id lists, loads the stored sender setting, then starts change tracking and builds the
 * sender helper text. The three template lists are filled page by page by the search commands.
 * ApplyNotificationSenderSettings has to run before the model is saved to write the sender block
 * back.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using MireDex.Client.Utils;
using OMS.Domain.Base;
using OMS.Domain.Models;
using OMS.Domain.Models.Contact;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;

using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Core.Warehouse.Models;
using OMS.ViewModels.Core.Warehouse.Helpers;
using OMS.Models.Shared.User;
using Microsoft.VisualStudio.Threading;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Core.Providers;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Settings.Helpers;
using OMS.View.Core.Extensions;

namespace OMS.ViewModels.Warehouse;

public partial class WarehousePaymentNotificationSettingsEditViewModel : EditViewModel<WarehouseNotificationSettingsDto>
{
    /// <summary>
    /// Used only by the three template searches; every search is narrowed to Warehouse email
    /// templates.
    /// </summary>
    private readonly EmailTemplateService _emailTemplateService;
    /// <summary>
    /// Supplies both the sender mailboxes and the user list that becomes the contact cards.
    /// </summary>
    private readonly UserService _userService;
    /// <summary>
    /// Read on every helper-text refresh, so company-level sender and BCC settings are fetched
    /// fresh each time.
    /// </summary>
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly INotificationSenderBlockHelperTextBuilder _notificationSenderBlockHelperTextBuilder;
    /// <summary>
    /// Held weakly, so this tab does not keep its parent editor alive; read it through
    /// ParentViewModel.
    /// </summary>
    private WeakReferenceEx<WarehouseEditViewModel>? _parentViewModel;

    /// <summary>
    /// This field and the collection fields below stay null until InitializeInternal assigns them,
    /// so nothing may read them before initialization succeeds.
    /// </summary>
    private OMS.Utils.ObservableRangeCollection<EmailTemplateDto> _notifyCustomerAfterPayingByLinkEmailTemplates = null!;
    private System.Collections.ObjectModel.ObservableCollection<IContactCardShortModel> _notifySalesRepAfterPayingByLinkContactCards = null!;
    private System.Collections.ObjectModel.ObservableCollection<IContactCardShortModel> _selectedNotifySalesRepAfterPayingByLinkContactCardTo = null!;
    private OMS.Utils.ObservableRangeCollection<EmailTemplateDto> _notifySalesRepAfterPayingByLinkEmailTemplates = null!;
    private System.Collections.ObjectModel.ObservableCollection<IContactCardShortModel> _notifyUserAfterPayingByLinkContactCards = null!;
    private System.Collections.ObjectModel.ObservableCollection<IContactCardShortModel> _selectedNotifyUserAfterPayingByLinkContactCardTo = null!;
    private OMS.Utils.ObservableRangeCollection<EmailTemplateDto> _notifyUserAfterPayingByLinkEmailTemplates = null!;
    private System.Collections.ObjectModel.ObservableCollection<AvailableSenderMailboxDto> _availableMailboxes = null!;
    /// <summary>
    /// Null until initialization; IsValid and ApplyNotificationSenderSettings both tolerate that.
    /// </summary>
    private NotificationSenderBlockModel? _payByLinkSender;
    private string? _payByLinkSenderHelperText;

    public WarehousePaymentNotificationSettingsEditViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
        EmailTemplateService emailTemplateService, UserService userService, CompanySettingsProvider companySettingsProvider, NavigationExplorer navigationExplorer,
        INotificationSenderBlockHelperTextBuilder notificationSenderBlockHelperTextBuilder)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _emailTemplateService = emailTemplateService;
        _userService = userService;
        _companySettingsProvider = companySettingsProvider;
        _navigationExplorer = navigationExplorer;
        _notificationSenderBlockHelperTextBuilder = notificationSenderBlockHelperTextBuilder;
    }

    /// <summary>
    /// The command wrappers are obtained through GetAsyncCommand on each get, keyed by the property
    /// expression.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchNotifyCustomerAfterPayingByLinkEmailTemplatesCommand =>
        GetAsyncCommand(() => SearchNotifyCustomerAfterPayingByLinkEmailTemplatesCommand, SearchNotifyCustomerAfterPayingByLinkEmailTemplates);

    public AsyncDelegateCommand<SearchFilterModel> SearchNotifySalesRepAfterPayingByLinkEmailTemplatesCommand =>
        GetAsyncCommand(() => SearchNotifySalesRepAfterPayingByLinkEmailTemplatesCommand, SearchNotifySalesRepAfterPayingByLinkEmailTemplates);

    public AsyncDelegateCommand<SearchFilterModel> SearchNotifyUserAfterPayingByLinkEmailTemplatesCommand =>
        GetAsyncCommand(() => SearchNotifyUserAfterPayingByLinkEmailTemplatesCommand, SearchNotifyUserAfterPayingByLinkEmailTemplates);

    /// <summary>
    /// Opens the company outgoing-email settings for warehouses and refreshes the helper text
    /// afterwards.
    /// </summary>
    public SimpleAsyncDelegateCommand EditPayByLinkSenderInOutgoingEmailsCommand =>
        GetAsyncCommand(() => EditPayByLinkSenderInOutgoingEmailsCommand, EditPayByLinkSenderInOutgoingEmails);

    /// <summary>
    /// Shared by reference with PayByLinkSender, which is given this same instance during
    /// initialization.
    /// </summary>
    public ObservableCollection<AvailableSenderMailboxDto>? AvailableMailboxes { get => _availableMailboxes; set => SetProperty(() => AvailableMailboxes, ref _availableMailboxes, value!); }

    public NotificationSenderBlockModel? PayByLinkSender { get => _payByLinkSender; set => SetProperty(() => PayByLinkSender, ref _payByLinkSender, value); }

    public string? PayByLinkSenderHelperText { get => _payByLinkSenderHelperText; set => SetProperty(() => PayByLinkSenderHelperText, ref _payByLinkSenderHelperText, value); }

    /// <summary>
    /// Must be set before RaiseCanExecuteChanged runs, since that method dereferences it.
    /// </summary>
    public WarehouseEditViewModel? ParentViewModel
    {
        // Returns null when no parent was set or the weak reference no longer has a target.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<WarehouseEditViewModel>(value);
    }

    /// <summary>
    /// Passes through the model with no change notification of its own.
    /// </summary>
    public bool OverridePaymentCompanySettings => Model.OverridePaymentCompanySettings;

    /// <summary>
    /// Re-validation runs only when SetProperty reports a change, because the template's
    /// RequiredRule is enabled by this flag; turning it off should clear a stale "required" error
    /// and turning it on should raise one.
    /// </summary>
    public bool NotifyCustomerAfterPayingByLink { get => Model.NotifyCustomerAfterPayingByLink; set { if (SetProperty(() => NotifyCustomerAfterPayingByLink, () => Model.NotifyCustomerAfterPayingByLink, Model, value)) { Validate(() => NotifyCustomerAfterPayingByLinkEmailTemplate); } } }

    [RequiredRule(IsEnableValidationProperty = nameof(NotifyCustomerAfterPayingByLink))]
    public EmailTemplateDto? NotifyCustomerAfterPayingByLinkEmailTemplate { get => Model.NotifyCustomerAfterPayingByLinkEmailTemplate; set => SetProperty(() => NotifyCustomerAfterPayingByLinkEmailTemplate, () => Model.NotifyCustomerAfterPayingByLinkEmailTemplate, Model, value); }
    public ObservableRangeCollection<EmailTemplateDto> NotifyCustomerAfterPayingByLinkEmailTemplates { get => _notifyCustomerAfterPayingByLinkEmailTemplates; set => _notifyCustomerAfterPayingByLinkEmailTemplates = value; }

    public bool NotifySalesRepAfterPayingByLink { get => Model.NotifySalesRepAfterPayingByLink; set { if (SetProperty(() => NotifySalesRepAfterPayingByLink, () => Model.NotifySalesRepAfterPayingByLink, Model, value)) { Validate(() => NotifySalesRepAfterPayingByLinkContactCardTo); Validate(() => NotifySalesRepAfterPayingByLinkEmailTemplate); } } }

    /// <summary>
    /// Rules run in Order: the address list must first be present, then must parse as an email
    /// list, and both apply only while NotifySalesRepAfterPayingByLink is on.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifySalesRepAfterPayingByLink))]
    [EmailListRule(Order = 1, IsEnableValidationProperty = nameof(NotifySalesRepAfterPayingByLink))]
    public string? NotifySalesRepAfterPayingByLinkContactCardTo { get => Model.NotifySalesRepAfterPayingByLinkContactCardTo; set => SetProperty(() => NotifySalesRepAfterPayingByLinkContactCardTo, () => Model.NotifySalesRepAfterPayingByLinkContactCardTo, Model, value); }

    /// <summary>
    /// Filled in InitializeInternal with the cards whose OwnerId is in the model's sales rep id
    /// list.
    /// </summary>
    public ObservableCollection<IContactCardShortModel> SelectedNotifySalesRepAfterPayingByLinkContactCardTo { get => _selectedNotifySalesRepAfterPayingByLinkContactCardTo; set => _selectedNotifySalesRepAfterPayingByLinkContactCardTo = value; }
    /// <summary>
    /// A separate list from the user cards, built by its own user search, so the two pickers never
    /// share instances.
    /// </summary>
    public ObservableCollection<IContactCardShortModel> NotifySalesRepAfterPayingByLinkContactCards { get => _notifySalesRepAfterPayingByLinkContactCards; set => _notifySalesRepAfterPayingByLinkContactCards = value; }

    [RequiredRule(IsEnableValidationProperty = nameof(NotifySalesRepAfterPayingByLink))]
    public EmailTemplateDto? NotifySalesRepAfterPayingByLinkEmailTemplate { get => Model.NotifySalesRepAfterPayingByLinkEmailTemplate; set => SetProperty(() => NotifySalesRepAfterPayingByLinkEmailTemplate, () => Model.NotifySalesRepAfterPayingByLinkEmailTemplate, Model, value); }
    public ObservableRangeCollection<EmailTemplateDto> NotifySalesRepAfterPayingByLinkEmailTemplates { get => _notifySalesRepAfterPayingByLinkEmailTemplates; set => _notifySalesRepAfterPayingByLinkEmailTemplates = value; }

    /// <summary>
    /// Like the sales rep switch, it re-validates both the address text and the template, since
    /// both rules depend on this flag.
    /// </summary>
    public bool NotifyUserAfterPayingByLink { get => Model.NotifyUserAfterPayingByLink; set { if (SetProperty(() => NotifyUserAfterPayingByLink, () => Model.NotifyUserAfterPayingByLink, Model, value)) { Validate(() => NotifyUserAfterPayingByLinkContactCardTo); Validate(() => NotifyUserAfterPayingByLinkEmailTemplate); } } }

    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyUserAfterPayingByLink))]
    [EmailListRule(Order = 1, IsEnableValidationProperty = nameof(NotifyUserAfterPayingByLink))]
    public string? NotifyUserAfterPayingByLinkContactCardTo { get => Model.NotifyUserAfterPayingByLinkContactCardTo; set => SetProperty(() => NotifyUserAfterPayingByLinkContactCardTo, () => Model.NotifyUserAfterPayingByLinkContactCardTo, Model, value); }

    public ObservableCollection<IContactCardShortModel> SelectedNotifyUserAfterPayingByLinkContactCardTo { get => _selectedNotifyUserAfterPayingByLinkContactCardTo; set => _selectedNotifyUserAfterPayingByLinkContactCardTo = value; }
    public ObservableCollection<IContactCardShortModel> NotifyUserAfterPayingByLinkContactCards { get => _notifyUserAfterPayingByLinkContactCards; set => _notifyUserAfterPayingByLinkContactCards = value; }

    [RequiredRule(IsEnableValidationProperty = nameof(NotifyUserAfterPayingByLink))]
    public EmailTemplateDto? NotifyUserAfterPayingByLinkEmailTemplate { get => Model.NotifyUserAfterPayingByLinkEmailTemplate; set => SetProperty(() => NotifyUserAfterPayingByLinkEmailTemplate, () => Model.NotifyUserAfterPayingByLinkEmailTemplate, Model, value); }
    public ObservableRangeCollection<EmailTemplateDto> NotifyUserAfterPayingByLinkEmailTemplates { get => _notifyUserAfterPayingByLinkEmailTemplates; set => _notifyUserAfterPayingByLinkEmailTemplates = value; }

    /// <summary>
    /// A sender block whose HasMissingSpecificUser is null or false passes, and so does a missing
    /// block, because null != true; only an explicit true blocks saving.
    /// </summary>
    public bool IsValid() => !HasErrors && !HasUnhandledErrors && PayByLinkSender?.HasMissingSpecificUser != true;

    /// <summary>
    /// Also pushes the refresh to the parent, so the parent's commands re-evaluate after changes
    /// made here.
    /// </summary>
    public override void RaiseCanExecuteChanged()
    {
        base.RaiseCanExecuteChanged();
        ParentViewModel!.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Load order matters: mailboxes before the sender block, which takes them; contact lists
    /// before the selections that filter them; and change tracking only after all of it.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        // When base initialization fails, nothing here is loaded and the collection fields stay
        // null.
        if (await base.InitializeInternal())
        {
            AvailableMailboxes = new ObservableCollection<AvailableSenderMailboxDto>(await _userService.LoadAvailableSenderMailboxes());
            // The sender block shares the same mailbox collection instance as AvailableMailboxes,
            // so both see the same list; it is stored under its event, as the other tabs' blocks are.
            PayByLinkSender = new NotificationSenderBlockModel(OMS.Shared.Common.Enums.Notification.WarehouseNotificationEvent.PaymentCreatedByLink, null) { AvailableMailboxes = AvailableMailboxes };
            NotifyCustomerAfterPayingByLinkEmailTemplates = new OMS.Utils.ObservableRangeCollection<EmailTemplateDto>();
            // Every user, fetched with Take = int.MaxValue in a single page, becomes a contact
            // card keyed by OwnerId = user id, with UserName as both name and title and a group
            // named "Default".
            NotifySalesRepAfterPayingByLinkContactCards = new System.Collections.ObjectModel.ObservableCollection<IContactCardShortModel>(
                (await _userService.Search(new UserFilter { Skip = 0, Take = int.MaxValue })).Select(x => new ContactCardShortModel
                {
                    ContactName = x.UserName,
                    Email = x.Email,
                    OwnerId = x.Id,
                    Title = x.UserName,
                    Group = new NameModel { Name = "Default" }
                }));
            NotifySalesRepAfterPayingByLinkEmailTemplates = new OMS.Utils.ObservableRangeCollection<EmailTemplateDto>();
            // A second identical user search, so this list holds its own card objects rather than
            // sharing the sales rep list.
            NotifyUserAfterPayingByLinkContactCards = new System.Collections.ObjectModel.ObservableCollection<IContactCardShortModel>(
                (await _userService.Search(new UserFilter { Skip = 0, Take = int.MaxValue })).Select(x => new ContactCardShortModel
                {
                    ContactName = x.UserName,
                    Email = x.Email,
                    OwnerId = x.Id,
                    Title = x.UserName,
                    Group = new NameModel { Name = "Default" }
                }));
            NotifyUserAfterPayingByLinkEmailTemplates = new OMS.Utils.ObservableRangeCollection<EmailTemplateDto>();
            SelectedNotifySalesRepAfterPayingByLinkContactCardTo = new System.Collections.ObjectModel.ObservableCollection<IContactCardShortModel>();
            SelectedNotifyUserAfterPayingByLinkContactCardTo = new System.Collections.ObjectModel.ObservableCollection<IContactCardShortModel>();
            // Restores the saved recipients by matching card OwnerId to the model's stored ids; an
            // id with no matching user is skipped silently.
            SelectedNotifySalesRepAfterPayingByLinkContactCardTo.AddRange(
                NotifySalesRepAfterPayingByLinkContactCards
                    .Where(m => Model.NotifySalesRepAfterPayingByLinkContactCardToIds.Contains(m.OwnerId)));
            SelectedNotifyUserAfterPayingByLinkContactCardTo.AddRange(
                NotifyUserAfterPayingByLinkContactCards
                    .Where(m => Model.NotifyUserAfterPayingByLinkContactCardToIds.Contains(m.OwnerId)));

            // Only the setting for the PaymentCreatedByLink event feeds the pay-by-link
            // sender block. When no such entry exists, the block keeps the defaults it was given
            // at construction.
            var notificationSender = Model.NotificationSenderSettings?.FirstOrDefault(x => x.EventType == OMS.Shared.Common.Enums.Notification.WarehouseNotificationEvent.PaymentCreatedByLink);
            if (notificationSender is not null)
            {
                PayByLinkSender!.FromNotificationSenderSetting(notificationSender);
            }
            // Anything set above counts as loaded state; any property change after this line marks
            // HasPendingChanges.
            EnablePendingChanges();
            // A null PropertyName gets through the filter in OnPayByLinkSenderChanged, so this
            // call builds the helper text once for the loaded state.
            OnPayByLinkSenderChanged(sender: null, new PropertyChangedEventArgs(null));

            return true;
        }
        return false;
    }

    /// <summary>
    /// Writes the pay-by-link sender block into the model's sender settings list, creating the list
    /// if absent; when the block is null, the list is created but left untouched.
    /// </summary>
    public void ApplyNotificationSenderSettings()
    {
        Model.NotificationSenderSettings ??= new List<WarehouseNotificationSenderSettingDto>();
        PayByLinkSender?.UpsertInto(Model.NotificationSenderSettings);
    }

    /// <summary>
    /// True once this editor or its sender block reported a change after EnablePendingChanges.
    /// </summary>
    public bool HasPendingChanges { get; private set; }

    /// <summary>
    /// Starts pending-change tracking. Called at the end of initialization, so the values loaded
    /// there do not count as edits.
    /// </summary>
    private void EnablePendingChanges()
    {
        // These handlers are never removed and only ever set the flag to true; nothing here resets
        // it.
        PropertyChanged += (_, _) => HasPendingChanges = true;
        if (PayByLinkSender != null)
            PayByLinkSender.PropertyChanged += (_, _) => HasPendingChanges = true;
    }

    /// <summary>
    /// Every call refreshes command state; the helper text is rebuilt only for a null property name
    /// (meaning everything changed) or a change to SendFromMode, SendFromUserId or BccEmails. For
    /// example "SendFromUserId" rebuilds, while any other name returns after the command refresh.
    /// </summary>
    private void OnPayByLinkSenderChanged(object? sender, PropertyChangedEventArgs e)
    {
        RaiseCanExecuteChanged();
        if (e.PropertyName != null
            && e.PropertyName != nameof(NotificationSenderBlockModel.SendFromMode)
            && e.PropertyName != nameof(NotificationSenderBlockModel.SendFromUserId)
            && e.PropertyName != nameof(NotificationSenderBlockModel.BccEmails))
            return;

        // Not awaited, so the handler returns at once and the text updates when the company
        // settings arrive.
        RefreshPayByLinkSenderHelperText().Forget();
    }

    /// <summary>
    /// Builds the helper text from the block, company settings and mailboxes, then copies the
    /// company's Warehouse BCC addresses into the block for display.
    /// </summary>
    private async Task RefreshPayByLinkSenderHelperText()
    {
        if (PayByLinkSender is null)
            return;
        var companySettings = await _companySettingsProvider.Get();

        PayByLinkSenderHelperText = _notificationSenderBlockHelperTextBuilder.Build(
            PayByLinkSender,
            companySettings,
            AvailableMailboxes,
            OMS.Shared.Common.Enums.BusinessObjectType.Warehouse);

        var companyRow = OutgoingEmailSenderHelper.FindRow(companySettings.OutgoingEmailDocumentSettings, OMS.Shared.Common.Enums.BusinessObjectType.Warehouse);
        // When company settings have no Warehouse row, LinkedBccEmails becomes null.
        PayByLinkSender.LinkedBccEmails = companyRow?.BccEmails;
    }

    private async Task EditPayByLinkSenderInOutgoingEmails()
    {
        // The refresh runs only when ShowCompanySettings returns true; otherwise the old text
        // stays.
        if (_navigationExplorer.ShowCompanySettings(OMS.Shared.Common.Enums.BusinessObjectType.Warehouse))
            await RefreshPayByLinkSenderHelperText();
    }

    /// <summary>
    /// Serves a paged template picker: a first page (Skip == 0) replaces the list, later pages
    /// append to it.
    /// </summary>
    async Task<bool> SearchNotifyCustomerAfterPayingByLinkEmailTemplates(SearchFilterModel filter)
    {
        // The name filter typed in the picker becomes an EmailTemplateFilter, which keeps the
        // paging values the result branch reads.
        var filterModel = filter.GetNameFilter().GetFilter<EmailTemplateFilter>();
        // Only templates for the Warehouse business object type and of type Email are
        // offered.
        filterModel.OrderTypes = [OMS.Shared.Common.Enums.BusinessObjectType.Warehouse];
        filterModel.Type = EmailTemplateType.Email;
        var models = await _emailTemplateService.Search(filterModel);
        if (filterModel.Skip == 0)
        {
            // A new collection is assigned because a new search must drop earlier results; the
            // setter raises no notification, hence the explicit RaisePropertyChanged.
            NotifyCustomerAfterPayingByLinkEmailTemplates = new OMS.Utils.ObservableRangeCollection<EmailTemplateDto>(models);
            RaisePropertyChanged(() => NotifyCustomerAfterPayingByLinkEmailTemplates);
        }
        else
            NotifyCustomerAfterPayingByLinkEmailTemplates.AddRange(models);
        // Returns whether this page held any templates, so an empty page reports false.
        return models.Any();
    }

    /// <summary>
    /// Fills the sales rep template picker the same way, replacing on Skip == 0 and appending
    /// otherwise.
    /// </summary>
    async Task<bool> SearchNotifySalesRepAfterPayingByLinkEmailTemplates(SearchFilterModel filter)
    {
        var filterModel = filter.GetNameFilter().GetFilter<EmailTemplateFilter>();
        // Uses the same warehouse and Email filter as the customer template search.
        filterModel.OrderTypes = [OMS.Shared.Common.Enums.BusinessObjectType.Warehouse];
        filterModel.Type = EmailTemplateType.Email;
        var models = await _emailTemplateService.Search(filterModel);
        if (filterModel.Skip == 0)
        {
            // The setter does not notify, so the replacement is announced explicitly below.
            NotifySalesRepAfterPayingByLinkEmailTemplates = new OMS.Utils.ObservableRangeCollection<EmailTemplateDto>(models);
            RaisePropertyChanged(() => NotifySalesRepAfterPayingByLinkEmailTemplates);
        }
        else
            NotifySalesRepAfterPayingByLinkEmailTemplates.AddRange(models);
        return models.Any();
    }

    /// <summary>
    /// Fills the user template picker with the same paging rules as the other two searches.
    /// </summary>
    async Task<bool> SearchNotifyUserAfterPayingByLinkEmailTemplates(SearchFilterModel filter)
    {
        var filterModel = filter.GetNameFilter().GetFilter<EmailTemplateFilter>();
        // Uses the same warehouse and Email filter as the customer template search.
        filterModel.OrderTypes = [OMS.Shared.Common.Enums.BusinessObjectType.Warehouse];
        filterModel.Type = EmailTemplateType.Email;
        var models = await _emailTemplateService.Search(filterModel);
        if (filterModel.Skip == 0)
        {
            // Replaced and announced as in the other searches, so the picker binds to the new
            // list.
            NotifyUserAfterPayingByLinkEmailTemplates = new OMS.Utils.ObservableRangeCollection<EmailTemplateDto>(models);
            RaisePropertyChanged(() => NotifyUserAfterPayingByLinkEmailTemplates);
        }
        else
            NotifyUserAfterPayingByLinkEmailTemplates.AddRange(models);
        // False when the page came back empty.
        return models.Any();
    }
}
