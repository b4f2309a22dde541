/*
 * Edits the ship-order-shipped notification part of a warehouse's notification settings, bound to
 * a WarehouseNotificationSettingsDto model. InitializeInternal builds a sender block from the
 * model's per-event sender setting, or from the older ship-order sender fields when there is none.
 * It also loads sender mailboxes and users as contact cards, and splits the stored active-hour
 * ranges into a first line and a list of further ranges. Commands page through email templates,
 * add or remove ranges, and open company settings for the sender. IsValid,
 * ApplyNotificationSenderSettings and GetShipOrderEmailActiveHours check the edits and write them
 * back, and sender and range changes ask the parent warehouse view model to recheck its commands.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Client.Data;
using OMS.Core.Providers;
using OMS.Domain.Base;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Filter;
using OMS.Domain.Models.Contact;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Notification;
using OMS.Models.Shared.Settings.Helpers;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Notification;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Models.Shared.Settings;
using OMS.ViewModels.Core.Warehouse.Helpers;
using OMS.ViewModels.Core.Warehouse.Models;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using OMS.ViewModels;

namespace OMS.ViewModels.Warehouse;

public class WarehouseShipOrderNotificationSettingsEditViewModel : EditViewModel<WarehouseNotificationSettingsDto>
{
    #region Dependency
    private readonly EmailTemplateService _emailTemplateService;
    private readonly UserService _userService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly INotificationSenderBlockHelperTextBuilder _notificationSenderBlockHelperTextBuilder;
    #endregion
    #region Backing field
    /// <summary>
    /// Held through WeakReferenceEx and read through its Target, so ParentViewModel is null until a
    /// parent has been assigned.
    /// </summary>
    private WeakReferenceEx<WarehouseEditViewModel> _parentViewModel;
    private ObservableRangeCollection<EmailTemplateDto> _emailTemplates;
    private ObservableCollection<IContactCardShortModel> _contactCards;
    private ObservableCollection<IContactCardShortModel> _selectedContactCardTo;
    /// <summary>
    /// Active-hour ranges after the first; the range at stored index 0 is kept apart in the field
    /// below.
    /// </summary>
    private ObservableRangeCollection<TimeRangeViewModel> _shipOrderEmailActiveHours;
    /// <summary>
    /// The first active-hour range, shown on its own line; GetShipOrderEmailActiveHours puts it
    /// back in front of the others.
    /// </summary>
    private TimeRangeViewModel _shipOrderEmailActiveHoursFirstLine;
    private ObservableCollection<AvailableSenderMailboxDto> _availableMailboxes;
    private NotificationSenderBlockModel _shipOrderShippedSender;
    private string? _shipOrderShippedSenderHelperText;
    #endregion
    #region Commands
    /// <summary>
    /// Runs SearchEmailTemplatesByNameAsync, which replaces the template list on the first page and
    /// appends on later pages.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchEmailTemplatesByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchEmailTemplatesByNameCommand, SearchEmailTemplatesByNameAsync);

    public SimpleAsyncDelegateCommand AddNewShipOrderEmailIntervalCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => AddNewShipOrderEmailIntervalCommand,
        AddNewShipOrderEmailInterval);

    public DelegateCommand DeleteShipOrderEmailIntervalCommand => GetCommand<DelegateCommand, TimeRangeViewModel>(() => DeleteShipOrderEmailIntervalCommand,
        DeleteShipOrderEmailInterval);

    public SimpleAsyncDelegateCommand EditShipOrderSenderInOutgoingEmailsCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(
        () => EditShipOrderSenderInOutgoingEmailsCommand, EditShipOrderSenderInOutgoingEmails);
    #endregion
    #region Constructors
    public WarehouseShipOrderNotificationSettingsEditViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        EmailTemplateService emailTemplateService,
        UserService userService,
        CompanySettingsProvider companySettingsProvider,
        NavigationExplorer navigationExplorer,
        INotificationSenderBlockHelperTextBuilder notificationSenderBlockHelperTextBuilder) :
        base(validationManager, viewParams, navigationManager, messenger)
    {
        _emailTemplateService = emailTemplateService;
        _userService = userService;
        _companySettingsProvider = companySettingsProvider;
        _navigationExplorer = navigationExplorer;
        _notificationSenderBlockHelperTextBuilder = notificationSenderBlockHelperTextBuilder;
    }
    #endregion
    #region Public properties
    public WarehouseEditViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<WarehouseEditViewModel>(value);
    }

    /// <summary>
    /// NotifyEmailValidation depends on all three notify flags, so each flag setter revalidates the
    /// recipient list and template whenever the value actually changes.
    /// </summary>
    public bool OverrideShipOrderNotificationSettings { get => Model.OverrideShipOrderNotificationSettings; set { if (SetProperty(() => OverrideShipOrderNotificationSettings, () => Model.OverrideShipOrderNotificationSettings, Model, value)) { Validate(() => ShipOrderShippedContactCardTo); Validate(() => SelectedEmailTemplate); } } }

    public bool NotifyWhenShipOrderWasShipped { get => Model.NotifyWhenShipOrderWasShipped; set { if (SetProperty(() => NotifyWhenShipOrderWasShipped, () => Model.NotifyWhenShipOrderWasShipped, Model, value)) { Validate(() => ShipOrderShippedContactCardTo); Validate(() => SelectedEmailTemplate); } } }

    public bool NotifyEmailShipOrderShipped { get => Model.NotifyEmailShipOrderShipped; set { if (SetProperty(() => NotifyEmailShipOrderShipped, () => Model.NotifyEmailShipOrderShipped, Model, value)) { Validate(() => ShipOrderShippedContactCardTo); Validate(() => SelectedEmailTemplate); } } }

    /// <summary>
    /// Both rules are active only while NotifyEmailValidation is true; otherwise an empty or
    /// malformed recipient list is accepted.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailValidation))]
    [EmailListRule(Order = 1, IsEnableValidationProperty = nameof(NotifyEmailValidation))]
    public string? ShipOrderShippedContactCardTo { get => Model.ShipOrderShippedContactCardTo; set => SetProperty(() => ShipOrderShippedContactCardTo, () => Model.ShipOrderShippedContactCardTo, Model, value); }

    public bool NotifyShipOrderShippedIncludeInvoice => Model.NotifyShipOrderShippedIncludeInvoice;

    public bool ShipOrderShippedSendCopyToCustomer => Model.ShipOrderShippedSendCopyToCustomer;

    public bool ShipOrderShippedSignatureProofOfDelivery => Model.ShipOrderShippedSignatureProofOfDelivery;

    public NotificationSenderBlockModel ShipOrderShippedSender => _shipOrderShippedSender;

    public ObservableCollection<AvailableSenderMailboxDto> AvailableMailboxes { get => _availableMailboxes; set => SetProperty(() => AvailableMailboxes, ref _availableMailboxes, value); }

    public bool SendEmailForShippedOrdersOnlyInActiveHours => Model.SendEmailForShippedOrdersOnlyInActiveHours;

    public TimeRangeViewModel ShipOrderEmailActiveHoursFirstLine => _shipOrderEmailActiveHoursFirstLine;

    public ObservableRangeCollection<TimeRangeViewModel> ShipOrderEmailActiveHours => _shipOrderEmailActiveHours;

    public bool ShipOrderShippedIncludeBol => Model.ShipOrderShippedIncludeBol;

    public ObservableRangeCollection<EmailTemplateDto> EmailTemplates { get => _emailTemplates; set => SetProperty(() => EmailTemplates, ref _emailTemplates, value); }

    /// <summary>
    /// True only when override, notify-when-shipped and email notification are all on; with
    /// override and notify on but email off it is false, and no recipients or template are
    /// required.
    /// </summary>
    public bool NotifyEmailValidation => NotifyWhenShipOrderWasShipped && OverrideShipOrderNotificationSettings && NotifyEmailShipOrderShipped;

    /// <summary>
    /// Required under the same condition as the recipient list, and stored in
    /// Model.ShipOrderEmailTemplate.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailValidation))]
    public EmailTemplateDto SelectedEmailTemplate { get => Model.ShipOrderEmailTemplate; set => SetProperty(() => SelectedEmailTemplate, () => Model.ShipOrderEmailTemplate, Model, value); }

    public ObservableCollection<IContactCardShortModel> SelectedContactCardTo => _selectedContactCardTo;

    public ObservableCollection<IContactCardShortModel> ContactCards { get => _contactCards; set => SetProperty(() => ContactCards, ref _contactCards, value); }

    public string? ShipOrderShippedSenderHelperText => _shipOrderShippedSenderHelperText;
    #endregion
    #region Public methods
    /// <summary>
    /// The active-hours flag can change after ranges were created, so its current value is first
    /// pushed to the first line and every other range before their errors are read. The result is
    /// true only when this view model and every range have no errors and the sender block does not
    /// report a missing specific user; a null sender block counts as valid.
    /// </summary>
    public bool IsValid()
    {
        var validationEnabled = SendEmailForShippedOrdersOnlyInActiveHours;
        foreach (var range in ShipOrderEmailActiveHours.Prepend(ShipOrderEmailActiveHoursFirstLine))
            if (range.ValidationEnabled != validationEnabled) range.ValidationEnabled = validationEnabled;

        if (!HasErrors
            && !HasUnhandledErrors
            && !ShipOrderEmailActiveHoursFirstLine.HasErrors
            && ShipOrderEmailActiveHours.All(x => !x.HasErrors))
            return ShipOrderShippedSender?.HasMissingSpecificUser != true;

        return false;
    }

    /// <summary>
    /// Also forwards to the parent, so the parent's commands see changes made here; ParentViewModel
    /// must be set before this runs.
    /// </summary>
    public override void RaiseCanExecuteChanged()
    {
        base.RaiseCanExecuteChanged();
        ParentViewModel.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Creates the model's sender list when it is null, so UpsertInto always has a list to write
    /// the edited sender block into.
    /// </summary>
    public void ApplyNotificationSenderSettings()
    {
        var settings = Model;
        if (settings.NotificationSenderSettings == null)
            settings.NotificationSenderSettings = new List<WarehouseNotificationSenderSettingDto>();

        ShipOrderShippedSender?.UpsertInto(Model.NotificationSenderSettings);
    }

    /// <summary>
    /// Returns the first line followed by the other ranges. Union drops entries that are equal
    /// under TimeRangeDto's equality. The loop then renumbers the entries from zero, so with a
    /// first line and two more ranges the indexes become 0, 1 and 2.
    /// </summary>
    public IList<TimeRangeDto> GetShipOrderEmailActiveHours()
    {
        var timeRanges = new List<TimeRangeDto> { ShipOrderEmailActiveHoursFirstLine.GetValue() }
                         .Union(ShipOrderEmailActiveHours.Select(x => x.GetValue()))
                         .ToList();

        for (var index = 0; index < timeRanges.Count; index++) timeRanges[index].Index = index;

        return timeRanges;
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // Compute effective values (prefer override blocks; fallback to legacy fields)
        var shippedSenderSource = Model.NotificationSenderSettings?
            .FirstOrDefault(x => x.EventType == WarehouseNotificationEvent.ShipOrderShipped)
                               ?? new WarehouseNotificationSenderSettingDto
                               {
                                   SendFromMode = Model.ShipOrderEmailSendFromMode,
                                   SendFromUserId = Model.ShipOrderEmailSendFromUserId,
                                   BccEmails = Model.ShipOrderEmailSendBccEmails
                               };

        _shipOrderShippedSender = new NotificationSenderBlockModel(WarehouseNotificationEvent.ShipOrderShipped, shippedSenderSource);
        // Sender changes recheck commands and may rebuild the helper text.
        _shipOrderShippedSender.WeakPropertyChanged.Add(OnShipOrderShippedSenderChanged);

        // Loaded before the helper text is built, because RefreshShipOrderShippedSenderHelperText
        // passes AvailableMailboxes to the builder.
        _availableMailboxes = new ObservableCollection<AvailableSenderMailboxDto>(await _userService.LoadAvailableSenderMailboxes());
        // Not awaited: initialization goes on, and the text appears later through its own
        // property-changed notification.
        Microsoft.VisualStudio.Threading.TplExtensions.Forget(RefreshShipOrderShippedSenderHelperText());

        _emailTemplates = new ObservableRangeCollection<EmailTemplateDto>();
        // Every user is fetched in a single page (Take = int.MaxValue) and turned into a contact
        // card in a group named "Default".
        _contactCards = new ObservableCollection<IContactCardShortModel>(
            (await _userService.Search(new UserFilter { Skip = 0, Take = int.MaxValue })).Select(x => new ContactCardShortModel
            {
                ContactName = x.UserName,
                Email = x.Email,
                OwnerId = x.Id,
                Title = x.UserName,
                Group = new NameModel
                {
                    Name = "Default"
                }
            }));

        // Load active hours
        var shipOrderEmailActiveHours = new List<TimeRangeViewModel>();

        // Ranges validate only when sending is limited to active hours. The flag is read once
        // here and again in IsValid, so later toggles also reach ranges that already exist.
        var validationEnabled = SendEmailForShippedOrdersOnlyInActiveHours;
        var timeRanges = Model.ShippedOrdersSendActiveHours;

        if (timeRanges is { Count: > 0 })
            foreach (var item in timeRanges)
            {
                var viewModel = DependencyLocatorBase.Resolve<TimeRangeViewModel>();
                viewModel.ParentViewModel = this;
                viewModel.SetValue(item); // Purpose: initialize the view model with incoming values
                // Index is the position in the stored list; the range at index 0 becomes the first
                // line and the rest go to the list.
                viewModel.Index = timeRanges.IndexOf(item);
                await viewModel.Initialize();

                viewModel.ValidationEnabled = validationEnabled;

                if (viewModel.Index == 0)
                {
                    _shipOrderEmailActiveHoursFirstLine = viewModel;
                    continue;
                }

                // Contains keeps the same view model from being added twice.
                if (!shipOrderEmailActiveHours.Contains(viewModel)) shipOrderEmailActiveHours.Add(viewModel);
            }
        else
        {
            // With no stored ranges there is a single default first line and the list stays empty.
            _shipOrderEmailActiveHoursFirstLine = DependencyLocatorBase.Resolve<TimeRangeViewModel>();
            _shipOrderEmailActiveHoursFirstLine.ParentViewModel = this;
            _shipOrderEmailActiveHoursFirstLine.InitDefaultValue();
            await _shipOrderEmailActiveHoursFirstLine.Initialize();

            _shipOrderEmailActiveHoursFirstLine.ValidationEnabled = validationEnabled;
        }

        _shipOrderEmailActiveHours = new ObservableRangeCollection<TimeRangeViewModel>(shipOrderEmailActiveHours);

        return true;
    }
    #endregion
    #region Private methods
    /// <summary>
    /// Searches outgoing ShipOrder send templates through the filter. Skip of 0 means a new search,
    /// so the collection is replaced; because this assigns the backing field directly, the change
    /// is raised by hand. A later page is appended. The result is true when the page returned any
    /// template.
    /// </summary>
    private async Task<bool> SearchEmailTemplatesByNameAsync(SearchFilterModel filter)
    {
        var emailTemplateByNameQuote = await _emailTemplateService.Search(
            filter,
            BusinessObjectType.ShipOrder,
            EmailTemplateActionType.Send,
            EmailTemplateType.Outgoing);

        if (filter.Skip == 0)
        {
            _emailTemplates = new ObservableRangeCollection<EmailTemplateDto>(emailTemplateByNameQuote);
            RaisePropertyChanged(nameof(EmailTemplates));
        }
        else
            EmailTemplates.AddRange(emailTemplateByNameQuote);

        return emailTemplateByNameQuote.Count > 0;
    }

    /// <summary>
    /// The new range starts from its default value and takes the current active-hours flag, so it
    /// validates just like the existing ranges.
    /// </summary>
    private async Task AddNewShipOrderEmailInterval()
    {
        var vm = DependencyLocatorBase.Resolve<TimeRangeViewModel>();
        vm.ParentViewModel = this;
        vm.InitDefaultValue();
        await vm.Initialize();
        vm.ValidationEnabled = SendEmailForShippedOrdersOnlyInActiveHours;

        ShipOrderEmailActiveHours.Add(vm);
        ParentViewModel.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Only the extra ranges can be removed; the first line is not in this collection.
    /// </summary>
    private void DeleteShipOrderEmailInterval(TimeRangeViewModel range)
    {
        ShipOrderEmailActiveHours.Remove(range);

        ParentViewModel.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Every sender property change rechecks commands, but only changes to mode, user or BCC
    /// rebuild the helper text.
    /// </summary>
    private void OnShipOrderShippedSenderChanged(object? sender, PropertyChangedEventArgs e)
    {
        RaiseCanExecuteChanged();
        if (e.PropertyName != nameof(NotificationSenderBlockModel.SendFromMode)
            && e.PropertyName != nameof(NotificationSenderBlockModel.SendFromUserId)
            && e.PropertyName != nameof(NotificationSenderBlockModel.BccEmails))
            return;

        Microsoft.VisualStudio.Threading.TplExtensions.Forget(RefreshShipOrderShippedSenderHelperText());
    }

    /// <summary>
    /// Builds the helper text from company settings, the sender block and the mailboxes. It then
    /// copies the BCC emails of the company's ShipOrder outgoing-email row into LinkedBccEmails, or
    /// null when there is no such row.
    /// </summary>
    private async Task RefreshShipOrderShippedSenderHelperText()
    {
        if (_shipOrderShippedSender == null)
            return;

        var settings = await _companySettingsProvider.Get();
        _shipOrderShippedSenderHelperText = _notificationSenderBlockHelperTextBuilder.Build(
            _shipOrderShippedSender,
            settings,
            AvailableMailboxes,
            BusinessObjectType.ShipOrder);
        RaisePropertyChanged(nameof(ShipOrderShippedSenderHelperText));

        var outgoingRow = OutgoingEmailSenderHelper.FindRow(settings.OutgoingEmailDocumentSettings, BusinessObjectType.ShipOrder);
        _shipOrderShippedSender.LinkedBccEmails = outgoingRow?.BccEmails;
    }

    private async Task EditShipOrderSenderInOutgoingEmails()
    {
        // The helper text is refreshed only when ShowCompanySettings returns true; otherwise
        // nothing changes.
        if (!_navigationExplorer.ShowCompanySettings(BusinessObjectType.ShipOrder))
            return;

        await RefreshShipOrderShippedSenderHelperText();
    }
    #endregion
}
