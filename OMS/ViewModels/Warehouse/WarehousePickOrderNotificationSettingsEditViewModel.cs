/*
 * Edits a warehouse's pick-order notification settings: the draft-saved and picked e-mail notices,
 * a nested editor for the PO-request notice, and a grid of workflow events with popup, e-mail and
 * SMS recipients. InitializeInternal loads users, popup colours, the company QC flag, saved rows
 * and default templates, then builds one grid row per configurable event and a closing "Others"
 * row. The scalar settings write straight through to Model, and the notify and override flags
 * switch their validation rules on or off. Grid edits stay in the row models until
 * ApplyWorkflowSettings copies them back into Model.
 */
using System.Collections.ObjectModel;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Base;
using OMS.Domain.Models;
using OMS.Domain.Models.Contact;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Notification;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Notification;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Helpers;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Settings.Notifications;
using System.Text.RegularExpressions;

namespace OMS.ViewModels.Warehouse {
    /// <summary>
    /// Child editor of a warehouse edit screen, bound to the warehouse's notification settings DTO
    /// through the base Model.
    /// </summary>
    public class WarehousePickOrderNotificationSettingsEditViewModel : EditViewModel<WarehouseNotificationSettingsDto> {
        /// <summary>
        /// Case-insensitive pattern shared by NewExternalEmailError and CanAddExternalEmail, so the
        /// error text and the add button agree on what counts as valid.
        /// </summary>
        private const string EmailPattern =
            @"(?i)^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)+)(?<!\.)@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$";

        private readonly EmailTemplateService _emailTemplateService;
        private readonly UserService _userService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly NavigationExplorer _navigationExplorer;
        /// <summary>
        /// The parent is held through WeakReferenceEx, and ParentViewModel reads its Target; until
        /// a parent is assigned the getter yields null.
        /// </summary>
        private WeakReferenceEx<WarehouseEditViewModel> _parentViewModel;
        private ObservableCollection<IContactCardShortModel> _pickOrderCreatedContactCards;
        private ObservableCollection<IContactCardShortModel> _selectedPickOrderSavedAsDraftContactCardTo;
        /// <summary>
        /// Paged result list for the draft template picker; the search method replaces it on the
        /// first page and appends to it on later pages.
        /// </summary>
        private ObservableRangeCollection<EmailTemplateDto> _pickOrderWasSavedAsDraftEmailTemplates;
        private ObservableCollection<IContactCardShortModel> _pickOrderPickedContactCards;
        private ObservableCollection<IContactCardShortModel> _selectedPickOrderPickedContactCardTo;
        private ObservableRangeCollection<EmailTemplateDto> _pickOrderPickedEmailTemplates;
        /// <summary>
        /// Three paged picker lists for the workflow grid, one per channel, filled by
        /// SearchWorkflowTemplatesAsync.
        /// </summary>
        private ObservableRangeCollection<EmailTemplateDto> _workflowPopupTemplates;
        private ObservableRangeCollection<EmailTemplateDto> _workflowEmailTemplates;
        private ObservableRangeCollection<EmailTemplateDto> _workflowSmsTemplates;
        /// <summary>
        /// Nested editor for the PO-request notice; it receives its own Model slice and contact
        /// cards during InitializeInternal.
        /// </summary>
        private OrderNotificationSettingsViewModel _pickOrderNotFoundNotInStockPoRequestCreated;
        private ObservableCollection<PickOrderWorkflowEventSettingModel> _workflowEventSettings;
        private PickOrderWorkflowEventSettingModel _selectedWorkflowEvent;
        private ObservableCollection<ColorModel> _popupColors;
        /// <summary>
        /// Text boxes for the next external address or phone to add to the selected grid row.
        /// </summary>
        private string _newExternalEmail;
        private string _newExternalPhone;
        /// <summary>
        /// Every user returned by the initial search; BuildUserChannels turns this into one channel
        /// row per user for each event, so it must be filled before the grid rows are built.
        /// </summary>
        private IList<Domain.Models.User.UserModel> _allUsers;

        public WarehousePickOrderNotificationSettingsEditViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger, EmailTemplateService emailTemplateService, UserService userService,
            CompanySettingsProvider companySettingsProvider, NavigationExplorer navigationExplorer,
            OrderNotificationSettingsViewModel pickOrderNotFoundNotInStockPoRequestCreated) : base(
            validationManager, viewParams, navigationManager, messenger) {
            _emailTemplateService = emailTemplateService;
            _userService = userService;
            _companySettingsProvider = companySettingsProvider;
            _navigationExplorer = navigationExplorer;
            _pickOrderNotFoundNotInStockPoRequestCreated = pickOrderNotFoundNotInStockPoRequestCreated;
            // Links the nested editor back to this view model before any initialization runs.
            _pickOrderNotFoundNotInStockPoRequestCreated.ParentViewModel = this;
        }

        /// <summary>
        /// Paging search for the draft-notice template picker; see the matching async method for
        /// how pages merge.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchPickOrderWasSavedAsDraftEmailTemplatesByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchPickOrderWasSavedAsDraftEmailTemplatesByNameCommand,
                SearchPickOrderWasSavedAsDraftEmailTemplatesByNameAsync);

        public AsyncDelegateCommand<SearchFilterModel> SearchPickOrderPickedEmailTemplatesByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchPickOrderPickedEmailTemplatesByNameCommand,
                SearchPickOrderPickedEmailTemplatesByNameAsync);

        /// <summary>
        /// The three workflow searches differ only in the template channel they pass to the shared
        /// search.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchWorkflowPopupTemplatesCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWorkflowPopupTemplatesCommand,
                SearchWorkflowPopupTemplatesAsync);

        public AsyncDelegateCommand<SearchFilterModel> SearchWorkflowEmailTemplatesCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWorkflowEmailTemplatesCommand,
                SearchWorkflowEmailTemplatesAsync);

        public AsyncDelegateCommand<SearchFilterModel> SearchWorkflowSmsTemplatesCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWorkflowSmsTemplatesCommand,
                SearchWorkflowSmsTemplatesAsync);

        /// <summary>
        /// Opens the template dialog for the selected row's popup, e-mail or SMS template; each
        /// does nothing while no row is selected.
        /// </summary>
        public DelegateCommand EditPopupTemplateCommand =>
            GetCommand<DelegateCommand>(() => EditPopupTemplateCommand, EditPopupTemplate);

        public DelegateCommand EditEmailTemplateCommand =>
            GetCommand<DelegateCommand>(() => EditEmailTemplateCommand, EditEmailTemplate);

        public DelegateCommand EditSmsTemplateCommand =>
            GetCommand<DelegateCommand>(() => EditSmsTemplateCommand, EditSmsTemplate);

        public string NewExternalEmail { get => _newExternalEmail; set => SetProperty(() => NewExternalEmail, ref _newExternalEmail, value); }
        /// <summary>
        /// Enabled only while CanAddExternalEmail accepts the trimmed text.
        /// </summary>
        public DelegateCommand AddExternalEmailCommand =>
            GetCommand<DelegateCommand>(() => AddExternalEmailCommand, AddExternalEmail, CanAddExternalEmail);

        /// <summary>Passed the row's ExternalRecipientModel by CommandParameter.</summary>
        public DelegateCommand RemoveExternalEmailCommand =>
            GetCommand<DelegateCommand, ExternalRecipientModel>(() => RemoveExternalEmailCommand, RemoveExternalEmail);

        /// <summary>Returns null while the new e-mail is empty or valid.</summary>
        public string NewExternalEmailError {
            get {
                // Trimmed first, so surrounding spaces never cause an error, and a blank box shows
                // no error at all.
                string value = _newExternalEmail?.Trim();
                if (string.IsNullOrWhiteSpace(value)) {
                    return null;
                }
                return Regex.IsMatch(value, EmailPattern) ? null : OMS.Resources.Dictionary.v_invalidEmail;
            }
        }

        public string NewExternalPhone { get => _newExternalPhone; set => SetProperty(() => NewExternalPhone, ref _newExternalPhone, value); }

        /// <summary>
        /// Enabled for any non-blank text; phones get no format check.
        /// </summary>
        public DelegateCommand AddExternalPhoneCommand =>
            GetCommand<DelegateCommand>(() => AddExternalPhoneCommand, AddExternalPhone, CanAddExternalPhone);

        /// <summary>Passed the row's ExternalRecipientModel by CommandParameter.</summary>
        public DelegateCommand RemoveExternalPhoneCommand =>
            GetCommand<DelegateCommand, ExternalRecipientModel>(() => RemoveExternalPhoneCommand, RemoveExternalPhone);

        /// <summary>
        /// Read as null when never set; the setter always wraps the value in a new weak holder.
        /// </summary>
        public WarehouseEditViewModel ParentViewModel {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<WarehouseEditViewModel>(value);
        }

        /// <summary>
        /// Both validation flags below include this override, so on a change the whole view model
        /// is revalidated and the parent's commands are told to re-query.
        /// </summary>
        public bool OverridePickOrderCustomerSettings { get => Model.OverridePickOrderCustomerSettings; set { if (SetProperty(() => OverridePickOrderCustomerSettings, () => Model.OverridePickOrderCustomerSettings, Model, value)) { Validate(); RaiseErrorsChanged(); RaiseCanExecuteChanged(); } } }

        /// <summary>
        /// Re-runs the two draft rules because their enabling flag reads this value.
        /// </summary>
        public bool NotifyPickOrderWasSavedAsDraft { get => Model.NotifyPickOrderWasSavedAsDraft; set { if (SetProperty(() => NotifyPickOrderWasSavedAsDraft, () => Model.NotifyPickOrderWasSavedAsDraft, Model, value)) { Validate(() => PickOrderWasSavedAsDraftContactCardTo); Validate(() => SelectedPickOrderWasSavedAsDraftEmailTemplate); } } }

        /// <summary>
        /// Read-only here; it takes part in the draft validation flag but is changed elsewhere.
        /// </summary>
        public bool NotifyEmailPickOrderWasSavedAsDraft => Model.NotifyEmailPickOrderWasSavedAsDraft;

        public ObservableCollection<IContactCardShortModel> PickOrderCreatedContactCards { get => _pickOrderCreatedContactCards; set => _pickOrderCreatedContactCards = value; }

        public ObservableCollection<IContactCardShortModel> SelectedPickOrderSavedAsDraftContactCardTo => _selectedPickOrderSavedAsDraftContactCardTo;

        /// <summary>
        /// The draft address and template are required only while the draft notice, the draft e-mail
        /// and the customer override are all on.
        /// </summary>
        public bool NotifyEmailPickOrderWasSavedAsDraftValidation => NotifyPickOrderWasSavedAsDraft && NotifyEmailPickOrderWasSavedAsDraft && OverridePickOrderCustomerSettings;

        /// <summary>
        /// Required runs before the e-mail-list format check; both are skipped while the draft flag
        /// is false.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailPickOrderWasSavedAsDraftValidation))]
        [EmailListRule(Order = 1, IsEnableValidationProperty = nameof(NotifyEmailPickOrderWasSavedAsDraftValidation))]
        public string PickOrderWasSavedAsDraftContactCardTo { get => Model.PickOrderWasSavedAsDraftContactCardTo; set => SetProperty(() => PickOrderWasSavedAsDraftContactCardTo, () => Model.PickOrderWasSavedAsDraftContactCardTo, Model, value); }

        /// <summary>
        /// Setter raises no change notice, which is why the search method raises it by hand after
        /// replacing the list.
        /// </summary>
        public ObservableRangeCollection<EmailTemplateDto> PickOrderWasSavedAsDraftEmailTemplates { get => _pickOrderWasSavedAsDraftEmailTemplates; set => _pickOrderWasSavedAsDraftEmailTemplates = value; }

        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailPickOrderWasSavedAsDraftValidation))]
        public EmailTemplateDto SelectedPickOrderWasSavedAsDraftEmailTemplate { get => Model.PickOrderWasSavedAsDraftEmailTemplate; set => SetProperty(() => SelectedPickOrderWasSavedAsDraftEmailTemplate, () => Model.PickOrderWasSavedAsDraftEmailTemplate, Model, value); }

        public bool NotifyPickOrderPicked => Model.NotifyPickOrderPicked;

        /// <summary>
        /// Re-runs the picked rules, whose enabling flag depends on this value.
        /// </summary>
        public bool NotifyEmailPickOrderPicked { get => Model.NotifyEmailPickOrderPicked; set { if (SetProperty(() => NotifyEmailPickOrderPicked, () => Model.NotifyEmailPickOrderPicked, Model, value)) { Validate(() => PickOrderPickedContactCardTo); Validate(() => SelectedPickOrderPickedEmailTemplate); } } }

        public ObservableCollection<IContactCardShortModel> PickOrderPickedContactCards { get => _pickOrderPickedContactCards; set => _pickOrderPickedContactCards = value; }

        public ObservableCollection<IContactCardShortModel> SelectedPickOrderPickedContactCardTo => _selectedPickOrderPickedContactCardTo;

        /// <summary>
        /// Unlike the draft flag, this one does not check NotifyPickOrderPicked; only the picked
        /// e-mail toggle and the override count.
        /// </summary>
        public bool NotifyEmailPickOrderPickedValidation => NotifyEmailPickOrderPicked && OverridePickOrderCustomerSettings;

        /// <summary>
        /// Same two-step rule as the draft address, driven by the picked flag.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailPickOrderPickedValidation))]
        [EmailListRule(Order = 1, IsEnableValidationProperty = nameof(NotifyEmailPickOrderPickedValidation))]
        public string PickOrderPickedContactCardTo { get => Model.PickOrderPickedContactCardTo; set => SetProperty(() => PickOrderPickedContactCardTo, () => Model.PickOrderPickedContactCardTo, Model, value); }

        public ObservableRangeCollection<EmailTemplateDto> PickOrderPickedEmailTemplates { get => _pickOrderPickedEmailTemplates; set => _pickOrderPickedEmailTemplates = value; }

        /// <summary>
        /// Stored on the Model as the picked-notice template; required under the same flag as the
        /// address.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailPickOrderPickedValidation))]
        public EmailTemplateDto SelectedPickOrderPickedEmailTemplate { get => Model.PickOrderPickedEmailTemplate; set => SetProperty(() => SelectedPickOrderPickedEmailTemplate, () => Model.PickOrderPickedEmailTemplate, Model, value); }

        public OrderNotificationSettingsViewModel PickOrderNotFoundNotInStockPoRequestCreated => _pickOrderNotFoundNotInStockPoRequestCreated;

        public ObservableCollection<PickOrderWorkflowEventSettingModel> WorkflowEventSettings { get => _workflowEventSettings; set => _workflowEventSettings = value; }

        /// <summary>
        /// The grid's current row; the edit and external-recipient commands all act on this row.
        /// </summary>
        public PickOrderWorkflowEventSettingModel SelectedWorkflowEvent { get => _selectedWorkflowEvent; set { _selectedWorkflowEvent = value; RaisePropertyChanged(() => SelectedWorkflowEvent); } }

        public ObservableCollection<ColorModel> PopupColors { get => _popupColors; set => _popupColors = value; }

        /// <summary>
        /// These setters go through SetProperty, so replacing a list notifies the view without
        /// extra calls.
        /// </summary>
        public ObservableRangeCollection<EmailTemplateDto> WorkflowPopupTemplates { get => _workflowPopupTemplates; set => SetProperty(() => WorkflowPopupTemplates, ref _workflowPopupTemplates, value); }

        public ObservableRangeCollection<EmailTemplateDto> WorkflowEmailTemplates { get => _workflowEmailTemplates; set => SetProperty(() => WorkflowEmailTemplates, ref _workflowEmailTemplates, value); }

        public ObservableRangeCollection<EmailTemplateDto> WorkflowSmsTemplates { get => _workflowSmsTemplates; set => SetProperty(() => WorkflowSmsTemplates, ref _workflowSmsTemplates, value); }

        /// <summary>
        /// Valid only when neither this view model nor the nested PO-request editor reports
        /// validation errors or unhandled errors.
        /// </summary>
        public bool IsValid() => !HasErrors && !HasUnhandledErrors &&
                                 !PickOrderNotFoundNotInStockPoRequestCreated.HasErrors && !PickOrderNotFoundNotInStockPoRequestCreated.HasUnhandledErrors;

        protected override async Task<bool> InitializeInternal() {
            // Base setup runs first so Model is available to everything below.
            await base.InitializeInternal();

            List<ContactCardShortModel> contactCards;

            // Take is int.MaxValue so every user arrives in a single page.
            _allUsers = await _userService.Search(new() { Skip = 0, Take = int.MaxValue });
            // Each user becomes a contact card under a single "Default" group, with the user name
            // as both name and title and the user id as owner.
            contactCards = _allUsers.Select(x => new ContactCardShortModel {
                ContactName = x.UserName,
                Email = x.Email,
                OwnerId = x.Id,
                Title = x.UserName,
                Group = new NameModel { Name = "Default" }
            })
            .ToList();

            // Each consumer gets its own collection built from the same card list, so adding or
            // removing in one picker leaves the others unchanged.
            PickOrderPickedContactCards = new(contactCards);
            PickOrderCreatedContactCards = new(contactCards);

            // The nested editor needs its Model slice, cards and setup before Initialize is
            // awaited.
            _pickOrderNotFoundNotInStockPoRequestCreated.Model = Model.PickOrderNotFoundNotInStockPoRequestCreated;
            _pickOrderNotFoundNotInStockPoRequestCreated.ContactCards = new(contactCards);
            _pickOrderNotFoundNotInStockPoRequestCreated.Setup(BusinessObjectType.PurchaseOrderRequest, EmailTemplateActionType.None, EmailTemplateType.Email);
            await _pickOrderNotFoundNotInStockPoRequestCreated.Initialize();

            // Colours must be loaded before the row loop, which resolves every row's colour
            // against this list.
            PopupColors = new ObservableCollection<ColorModel>(ColorsHelper.GetNotificationPopupColors());

            IList<(UserNotificationCategory EventType, string DisplayName, bool IsQcOnly)> configurableEvents = PickOrderWorkflowSettingsHelper.GetConfigurableEvents();
            // A missing saved list is treated as empty, so every row then takes its defaults.
            IList<PickOrderWorkflowEventSettingDto> savedSettings = Model.PickOrderWorkflowNotificationSettings ?? new List<PickOrderWorkflowEventSettingDto>();
            CompanySettingsDto companySettings = await _companySettingsProvider.Get();
            // A missing company settings object counts as QC disabled.
            bool isQcEnabled = companySettings?.EnablePickOrderQCVerification ?? false;

            // Seed grid cells with the default templates where nothing is saved.
            IList<PickOrderWorkflowDefaultTemplateDto> workflowDefaultsList = await _emailTemplateService.LoadPickOrderWorkflowDefaults();
            // Keyed by (event, channel); ToDictionary throws if the defaults repeat a pair, so
            // each pair must appear once.
            var workflowDefaults = workflowDefaultsList.ToDictionary(d => (d.EventType, d.TemplateType), d => d.EmailTemplateId);
            // Collects every saved popup, e-mail and SMS id plus all default ids so the templates
            // load in one call; e.g. saved ids 5, null and 7 with defaults 5 and 9 give [5, 7, 9].
            List<long> savedTemplateIds = savedSettings.SelectMany(s => (IEnumerable<long?>)new[] { s.PopupTemplateId, s.EmailTemplateId, s.SmsTemplateId })
                .Where(id => id.HasValue)
                .Select(id => id.Value)
                .Concat(workflowDefaults.Values)
                .Distinct()
                .ToList();
            // The service is called only when at least one id was collected; otherwise the lookup
            // stays empty and every template resolves to null.
            Dictionary<long, EmailTemplateDto> templateLookup = savedTemplateIds.Count > 0
                ? (await _emailTemplateService.Load(savedTemplateIds)).ToDictionary(t => t.Id.Value)
                : new Dictionary<long, EmailTemplateDto>();

            List<PickOrderWorkflowEventSettingModel> rows = new();
            // Rows follow the helper's event order, with the "Others" row appended after the loop.
            foreach ((UserNotificationCategory eventType, string displayName, bool isQcOnly) in configurableEvents) {
                // QC-gated rows are hidden while the QC verification step is disabled.
                if (isQcOnly && !isQcEnabled) {
                    continue;
                }

                // Saved rows store the event as an int, so the enum is cast for the match; the
                // first match wins if there are several.
                PickOrderWorkflowEventSettingDto saved = savedSettings.FirstOrDefault(s => s.EventType == (int)eventType);

                // Unknown hex falls back to the first entry.
                string colorHex = saved?.PopupColor;
                // A null or unlisted saved colour selects the first colour in the list.
                ColorModel resolvedColor = PopupColors.FirstOrDefault(c => c.ColorHex == colorHex) ?? PopupColors.First();

                // Builds the full user list for this event with the saved toggles merged in.
                IList<WorkflowEventUserChannelModel> userChannels = BuildUserChannels(saved?.UserChannels);

                // A saved id is kept; only a null id falls back to the default, so a channel
                // without a saved template shows its default when one exists.
                long? popupTemplateId = ResolveDefaultTemplateId(saved?.PopupTemplateId, eventType, EmailTemplateType.Popup, workflowDefaults);
                long? emailTemplateId = ResolveDefaultTemplateId(saved?.EmailTemplateId, eventType, EmailTemplateType.Email, workflowDefaults);
                long? smsTemplateId = ResolveDefaultTemplateId(saved?.SmsTemplateId, eventType, EmailTemplateType.Sms, workflowDefaults);

                // A row with no saved settings starts with notification enabled and every
                // recipient toggle off.
                rows.Add(new PickOrderWorkflowEventSettingModel {
                    EventType = eventType,
                    DisplayName = displayName,
                    IsQcOnly = isQcOnly,
                    SupportsNotifyAssigned = PickOrderWorkflowSettingsHelper.SupportsNotifyAssigned(eventType),
                    SupportsOnlyIfShortPicked = PickOrderWorkflowSettingsHelper.SupportsOnlyIfShortPicked(eventType),
                    EnableNotification = saved?.EnableNotification ?? true,
                    AssignedPopup = saved?.AssignedPopup ?? false,
                    AssignedEmail = saved?.AssignedEmail ?? false,
                    AssignedSms = saved?.AssignedSms ?? false,
                    AssignedOnlyIfShortPicked = saved?.AssignedOnlyIfShortPicked ?? false,
                    DocumentCreatorPopup = saved?.DocumentCreatorPopup ?? false,
                    DocumentCreatorEmail = saved?.DocumentCreatorEmail ?? false,
                    DocumentCreatorSms = saved?.DocumentCreatorSms ?? false,
                    DocumentCreatorOnlyIfShortPicked = saved?.DocumentCreatorOnlyIfShortPicked ?? false,
                    SalesRepPopup = saved?.SalesRepPopup ?? false,
                    SalesRepEmail = saved?.SalesRepEmail ?? false,
                    SalesRepSms = saved?.SalesRepSms ?? false,
                    SalesRepOnlyIfShortPicked = saved?.SalesRepOnlyIfShortPicked ?? false,
                    SelectedPopupColor = resolvedColor,
                    PopupTemplateId = popupTemplateId,
                    EmailTemplateId = emailTemplateId,
                    SmsTemplateId = smsTemplateId,
                    PopupTemplate = ResolveTemplate(templateLookup, popupTemplateId),
                    EmailTemplate = ResolveTemplate(templateLookup, emailTemplateId),
                    SmsTemplate = ResolveTemplate(templateLookup, smsTemplateId),
                    UserChannels = new ObservableCollection<WorkflowEventUserChannelModel>(userChannels),
                    ExternalEmails = new ObservableCollection<ExternalRecipientModel>(
                        (saved?.ExternalEmails ?? new List<ExternalRecipientDto>())
                        .Where(x => !string.IsNullOrWhiteSpace(x?.Address))
                        .Select(x => new ExternalRecipientModel {
                            Address = x.Address,
                            OnlyIfShortPicked = x.OnlyIfShortPicked
                        })),
                    ExternalPhones = new ObservableCollection<ExternalRecipientModel>(
                        (saved?.ExternalPhones ?? new List<ExternalRecipientDto>())
                        .Where(x => !string.IsNullOrWhiteSpace(x?.Address))
                        .Select(x => new ExternalRecipientModel {
                            Address = x.Address,
                            OnlyIfShortPicked = x.OnlyIfShortPicked
                        }))
                });
            }

            // Placeholder row carrying only a name and the IsOthers flag; ApplyWorkflowSettings
            // leaves it out of the saved list.
            rows.Add(new PickOrderWorkflowEventSettingModel {
                DisplayName = "Others",
                IsOthers = true
            });

            WorkflowEventSettings = new ObservableCollection<PickOrderWorkflowEventSettingModel>(rows);

            if (WorkflowEventSettings.Count > 0) {
                // Selects the first row so the detail panel opens populated.
                SelectedWorkflowEvent = WorkflowEventSettings[0];
            }

            return true;
        }

        /// <summary>
        /// Copies the grid back into Model.PickOrderWorkflowNotificationSettings; grid edits are
        /// not in the Model until this runs, and it does nothing before the grid exists.
        /// </summary>
        public void ApplyWorkflowSettings() {
            if (WorkflowEventSettings == null) {
                return;
            }

            // The "Others" row is dropped, and each remaining row maps field by field onto a new
            // DTO.
            List<PickOrderWorkflowEventSettingDto> rows = WorkflowEventSettings
                .Where(e => !e.IsOthers)
                .Select(e => new PickOrderWorkflowEventSettingDto {
                    EventType = (int)e.EventType,
                    EnableNotification = e.EnableNotification,
                    AssignedPopup = e.AssignedPopup,
                    AssignedEmail = e.AssignedEmail,
                    AssignedSms = e.AssignedSms,
                    AssignedOnlyIfShortPicked = e.AssignedOnlyIfShortPicked,
                    DocumentCreatorPopup = e.DocumentCreatorPopup,
                    DocumentCreatorEmail = e.DocumentCreatorEmail,
                    DocumentCreatorSms = e.DocumentCreatorSms,
                    DocumentCreatorOnlyIfShortPicked = e.DocumentCreatorOnlyIfShortPicked,
                    SalesRepPopup = e.SalesRepPopup,
                    SalesRepEmail = e.SalesRepEmail,
                    SalesRepSms = e.SalesRepSms,
                    SalesRepOnlyIfShortPicked = e.SalesRepOnlyIfShortPicked,
                    PopupColor = e.SelectedPopupColor?.ColorHex,
                    PopupTemplateId = e.PopupTemplateId,
                    EmailTemplateId = e.EmailTemplateId,
                    SmsTemplateId = e.SmsTemplateId,
                    UserChannels = e.UserChannels?
                        .Where(uc => uc.Popup || uc.Email || uc.Sms)
                        .Select(uc => new WorkflowEventUserChannelDto {
                            UserId = uc.UserId,
                            Popup = uc.Popup,
                            Email = uc.Email,
                            Sms = uc.Sms,
                            OnlyIfShortPicked = uc.OnlyIfShortPicked
                        })
                        .ToList(),
                    ExternalEmails = e.ExternalEmails?
                        .Where(x => x != null && !string.IsNullOrWhiteSpace(x.Address))
                        .Select(x => new ExternalRecipientDto {
                            Address = x.Address.Trim(),
                            OnlyIfShortPicked = x.OnlyIfShortPicked
                        })
                        .ToList(),
                    ExternalPhones = e.ExternalPhones?
                        .Where(x => x != null && !string.IsNullOrWhiteSpace(x.Address))
                        .Select(x => new ExternalRecipientDto {
                            Address = x.Address.Trim(),
                            OnlyIfShortPicked = x.OnlyIfShortPicked
                        })
                        .ToList(),
                })
                .ToList();

            // Replaces the whole saved list rather than merging into it.
            Model.PickOrderWorkflowNotificationSettings = rows;
        }

        public override void RaiseCanExecuteChanged() {
            base.RaiseCanExecuteChanged();
            // Forwards the re-query so the parent's commands see this editor's state.
            ParentViewModel.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Searches e-mail templates for pick orders; Skip 0 starts a new list, any other Skip
        /// appends the page.
        /// </summary>
        private async Task<bool> SearchPickOrderWasSavedAsDraftEmailTemplatesByNameAsync(SearchFilterModel filter) {
            IList<EmailTemplateDto> items = await _emailTemplateService.Search(filter, BusinessObjectType.PickOrder, EmailTemplateActionType.None, EmailTemplateType.Email);

            if (filter.Skip == 0) {
                PickOrderWasSavedAsDraftEmailTemplates = new(items);
                // Raised by hand because this property's setter does not notify.
                RaisePropertyChanged(() => PickOrderWasSavedAsDraftEmailTemplates);
            } else {
                PickOrderWasSavedAsDraftEmailTemplates.AddRange(items);
            }

            // True while the page held items, so the caller can tell whether more pages exist.
            return items.Count > 0;
        }

        /// <summary>
        /// Same paging as the draft search, feeding the picked-notice picker.
        /// </summary>
        private async Task<bool> SearchPickOrderPickedEmailTemplatesByNameAsync(SearchFilterModel filter) {
            IList<EmailTemplateDto> items = await _emailTemplateService.Search(filter, BusinessObjectType.PickOrder, EmailTemplateActionType.None, EmailTemplateType.Email);

            if (filter.Skip == 0) {
                PickOrderPickedEmailTemplates = new(items);
                RaisePropertyChanged(() => PickOrderPickedEmailTemplates);
            } else {
                PickOrderPickedEmailTemplates.AddRange(items);
            }

            return items.Count > 0;
        }

        private async Task<bool> SearchWorkflowPopupTemplatesAsync(SearchFilterModel filter) {
            return await SearchWorkflowTemplatesAsync(filter, EmailTemplateType.Popup, list => WorkflowPopupTemplates = list, () => WorkflowPopupTemplates);
        }

        private async Task<bool> SearchWorkflowEmailTemplatesAsync(SearchFilterModel filter) {
            return await SearchWorkflowTemplatesAsync(filter, EmailTemplateType.Email, list => WorkflowEmailTemplates = list, () => WorkflowEmailTemplates);
        }

        private async Task<bool> SearchWorkflowSmsTemplatesAsync(SearchFilterModel filter) {
            return await SearchWorkflowTemplatesAsync(filter, EmailTemplateType.Sms, list => WorkflowSmsTemplates = list, () => WorkflowSmsTemplates);
        }

        /// <summary>
        /// Shared paging for the three workflow pickers: the first page goes through the setter,
        /// later pages are appended through the getter, and a null list at that point skips the
        /// append.
        /// </summary>
        private async Task<bool> SearchWorkflowTemplatesAsync(SearchFilterModel filter, EmailTemplateType type,
            Action<ObservableRangeCollection<EmailTemplateDto>> setter, Func<ObservableRangeCollection<EmailTemplateDto>> getter) {
            IList<EmailTemplateDto> items = await _emailTemplateService.Search(filter, BusinessObjectType.PickOrder, EmailTemplateActionType.None, type);

            if (filter.Skip == 0) {
                setter(new ObservableRangeCollection<EmailTemplateDto>(items));
            } else {
                getter()?.AddRange(items);
            }

            return items.Count > 0;
        }

        private void EditPopupTemplate() {
            // The callback writes to the row selected at the time the dialog returns.
            EditWorkflowTemplate(SelectedWorkflowEvent?.PopupTemplate, EmailTemplateType.Popup, dto => SelectedWorkflowEvent.PopupTemplate = dto);
        }

        private void EditEmailTemplate() {
            EditWorkflowTemplate(SelectedWorkflowEvent?.EmailTemplate, EmailTemplateType.Email, dto => SelectedWorkflowEvent.EmailTemplate = dto);
        }

        private void EditSmsTemplate() {
            EditWorkflowTemplate(SelectedWorkflowEvent?.SmsTemplate, EmailTemplateType.Sms, dto => SelectedWorkflowEvent.SmsTemplate = dto);
        }

        /// <summary>
        /// Fills ViewParams for the template dialog and, when the dialog returns a template, hands
        /// it to onSelected.
        /// </summary>
        private void EditWorkflowTemplate(EmailTemplateDto current, EmailTemplateType channel, Action<EmailTemplateDto> onSelected) {
            if (SelectedWorkflowEvent == null) {
                return;
            }

            // An existing template opens by id; otherwise the dialog gets a null id and the
            // pick-order object type for a new template.
            if (current?.Id.HasValue == true) {
                ViewParams["Id"] = current.Id;
            } else {
                ViewParams["Id"] = null;
                ViewParams["InputModel"] = BusinessObjectType.PickOrder;
            }

            // The event and channel always go to the dialog, whether editing or creating.
            ViewParams["WorkflowEventType"] = SelectedWorkflowEvent.EventType;
            ViewParams["WorkflowChannelType"] = channel;

            // The dialog call blocks until closed, and its result is read only after it returns.
            View.Core.Models.DialogResult dialogResult = _navigationExplorer.ShowEmailTemplateEditDialog();

            // When the dialog returns no template, the row keeps its current one.
            if (dialogResult.HasOutputResult<EmailTemplateDto>()) {
                EmailTemplateDto selectedTemplate = dialogResult.GetOutputResult<EmailTemplateDto>();
                onSelected(selectedTemplate);
            }
        }

        /// <summary>
        /// One grid row per user. Saved rows are matched back by UserId; toggles with no saved row are false.
        /// </summary>
        private IList<WorkflowEventUserChannelModel> BuildUserChannels(IList<WorkflowEventUserChannelDto> savedChannels) {
            // Users absent from _allUsers get no row, so their saved toggles are not shown and
            // ApplyWorkflowSettings does not write them back.
            return _allUsers
                .Select(user => {
                    // If several saved entries share a UserId, the first wins.
                    WorkflowEventUserChannelDto saved = savedChannels?.FirstOrDefault(sc => sc.UserId == user.Id);
                    return new WorkflowEventUserChannelModel {
                        UserId = user.Id.Value,
                        UserName = user.UserName,
                        UserEmail = user.Email,
                        UserPhone = user.Phone,
                        Popup = saved?.Popup ?? false,
                        Email = saved?.Email ?? false,
                        Sms = saved?.Sms ?? false,
                        OnlyIfShortPicked = saved?.OnlyIfShortPicked ?? false
                    };
                })
                .ToList();
        }

        private EmailTemplateDto ResolveTemplate(IDictionary<long, EmailTemplateDto> lookup, long? id) {
            // A null id, or one the batch load did not return, resolves to null.
            return id != null && lookup.TryGetValue(id.Value, out EmailTemplateDto template) ? template : null;
        }

        /// <summary>Saved value wins; otherwise fall back to the seeded default template id for (event, channel).</summary>
        private long? ResolveDefaultTemplateId(long? saved, UserNotificationCategory eventType, EmailTemplateType channel,
            IDictionary<(UserNotificationCategory EventType, EmailTemplateType TemplateType), long> defaults) {
            // Example: saved null with a default of 9 for (picked, Email) returns 9, while saved 4
            // returns 4 whatever the default.
            if (saved != null) {
                return saved;
            }

            return defaults.TryGetValue((eventType, channel), out long id) ? id : null;
        }

        private void AddExternalEmail() {
            string email = NewExternalEmail?.Trim();

            // Does nothing while no row is selected or the row has no e-mail list.
            if (string.IsNullOrWhiteSpace(email) || SelectedWorkflowEvent?.ExternalEmails == null) {
                return;
            }

            // Avoid duplicate entries.
            if (!SelectedWorkflowEvent.ExternalEmails.Any(x => string.Equals(x.Address, email, StringComparison.OrdinalIgnoreCase))) {
                SelectedWorkflowEvent.ExternalEmails.Add(new ExternalRecipientModel { Address = email });
            }

            // The box is cleared even when the address was a duplicate and nothing was added.
            NewExternalEmail = string.Empty;
        }

        private bool CanAddExternalEmail() {
            // Trims before matching, like NewExternalEmailError, so spaces never decide whether
            // the button is enabled.
            return !string.IsNullOrWhiteSpace(NewExternalEmail) && Regex.IsMatch(NewExternalEmail.Trim(), EmailPattern);
        }

        private void RemoveExternalEmail(ExternalRecipientModel recipient) {
            if (recipient == null) {
                return;
            }

            // Removes from the currently selected row only; a recipient from another row is left
            // in place.
            SelectedWorkflowEvent?.ExternalEmails?.Remove(recipient);
        }

        private void AddExternalPhone() {
            // Trimmed but otherwise stored as typed; "+1 555" and "+1555" are different entries.
            string phone = NewExternalPhone?.Trim();

            if (string.IsNullOrWhiteSpace(phone) || SelectedWorkflowEvent?.ExternalPhones == null) {
                return;
            }

            // Avoid duplicate entries.
            if (!SelectedWorkflowEvent.ExternalPhones.Any(x => string.Equals(x.Address, phone, StringComparison.OrdinalIgnoreCase))) {
                SelectedWorkflowEvent.ExternalPhones.Add(new ExternalRecipientModel { Address = phone });
            }

            // Cleared whether or not a phone was added.
            NewExternalPhone = string.Empty;
        }

        private bool CanAddExternalPhone() {
            // Non-empty check only.
            return !string.IsNullOrWhiteSpace(NewExternalPhone);
        }

        private void RemoveExternalPhone(ExternalRecipientModel recipient) {
            if (recipient == null) {
                return;
            }

            // Removes from the selected row's phone list only.
            SelectedWorkflowEvent?.ExternalPhones?.Remove(recipient);
        }
    }
}
