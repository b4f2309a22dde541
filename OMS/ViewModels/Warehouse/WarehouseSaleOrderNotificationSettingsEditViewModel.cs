/*
 * Edits a warehouse's sale-order notification settings by exposing each field of the
 * WarehouseNotificationSettingsDto held in Model as a bindable property that reads and writes the
 * Model directly. Each notification event has an email toggle and a semicolon-separated recipient
 * string. The recipient string is validated only when both that toggle and
 * OverrideSaleOrderCustomerSettings are on, and most events also have a pair of collections: the
 * user contact cards on offer and the ones already chosen. InitializeInternal loads every user
 * once, turns them into contact cards, and rebuilds each chosen list by matching the stored
 * addresses against those cards. Template pickers page through email templates with search
 * commands that replace their list on the first page and append on later pages. Can-execute
 * changes are pushed up to a parent warehouse editor held by weak reference, and a nested child
 * view model handles the shipped-from-app customer notification.
 */
using MireDex.Client.Commands;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using MireDex.Client.Utils;
using OMS.Domain.Base;
using OMS.Domain.Models.Contact;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.Warehouse;

/// <summary>
/// Every public setter writes straight into Model through SetProperty, so the DTO is the single
/// store for the values being edited; only the contact-card and template collections live in fields
/// of this class.
/// </summary>
public class WarehouseSaleOrderNotificationSettingsEditViewModel : EditViewModel<WarehouseNotificationSettingsDto>
{
    /// <summary>
    /// The email template service backs all three template searches, and the user service supplies
    /// the recipient candidates loaded once in InitializeInternal.
    /// </summary>
    private readonly EmailTemplateService _emailTemplateService;
    private readonly UserService _userService;

    /// <summary>
    /// Held as a weak reference so this child does not keep the parent warehouse editor alive; the
    /// public ParentViewModel property wraps and unwraps it.
    /// </summary>
    private WeakReferenceEx<WarehouseEditViewModel> _parentViewModel;
    /// <summary>
    /// Most events have a pair of fields: the full list of user contact cards offered for selection
    /// and the subset already chosen. Every full list is filled from the same user cards in
    /// InitializeInternal. A chosen list stays null when the Model holds no stored addresses for
    /// that event.
    /// </summary>
    private ObservableCollection<IContactCardShortModel> _saleOrderCreatedContactCards;
    private ObservableCollection<IContactCardShortModel> _selectedSaleOrderCreatedContactCardTo;
    /// <summary>
    /// Candidate templates for the created-event picker, replaced or extended page by page by
    /// SearchSaleOrderCreatedEmailTemplatesByNameAsync.
    /// </summary>
    private ObservableRangeCollection<EmailTemplateDto> _saleOrderCreatedEmailTemplates;
    private ObservableCollection<IContactCardShortModel> _saleOrderOnHoldContactCards;
    private ObservableCollection<IContactCardShortModel> _selectedSaleOrderOnHoldContactCardTo;
    private ObservableCollection<IContactCardShortModel> _saleOrderApprovedToProcessContactCards;
    private ObservableCollection<IContactCardShortModel> _selectedSaleOrderApprovedToProcessContactCardTo;
    private ObservableCollection<IContactCardShortModel> _saleOrderReadyToShipContactCards;
    private ObservableCollection<IContactCardShortModel> _selectedSaleOrderReadyToShipContactCardTo;
    private ObservableCollection<IContactCardShortModel> _saleOrderPartiallyReadyToShipContactCards;
    private ObservableCollection<IContactCardShortModel> _selectedSaleOrderPartiallyReadyToShipContactCardTo;
    private ObservableCollection<IContactCardShortModel> _saleOrderPoQtyWasChangedContactCards;
    private ObservableCollection<IContactCardShortModel> _selectedSaleOrderPoQtyWasChangedContactCardTo;
    private ObservableCollection<IContactCardShortModel> _saleOrderProcessedContactCards;
    private ObservableCollection<IContactCardShortModel> _selectedSaleOrderProcessedContactCardTo;
    /// <summary>
    /// Candidate templates for the processed-event picker, replaced or extended page by page by
    /// SearchSaleOrderProcessedEmailTemplatesByNameAsync.
    /// </summary>
    private ObservableRangeCollection<EmailTemplateDto> _saleOrderProcessedEmailTemplates;
    private ObservableCollection<IContactCardShortModel> _saleOrderShippedContactCards;
    private ObservableCollection<IContactCardShortModel> _selectedSaleOrderShippedContactCardTo;
    /// <summary>
    /// Result list for SearchSOReadyToShipTemplatesCommand, filled by SearchEmailTemplatesAsync
    /// rather than by a per-event search.
    /// </summary>
    private ObservableRangeCollection<EmailTemplateDto> _emailTemplates;
    private ObservableCollection<IContactCardShortModel> _customerSaleOrderReadyToShipContactCards;
    private ObservableCollection<IContactCardShortModel> _selectedCustomerSaleOrderReadyToShipContactCardTo;
    /// <summary>
    /// The chosen list of this pair is rebuilt from SaleOrderPartiallyReadyToShipEmail, the same
    /// stored string as the SaleOrderPartiallyReadyToShip pair, so both start with the same
    /// selection.
    /// </summary>
    private ObservableCollection<IContactCardShortModel> _SOPartiallyReadyToShipContactCards;
    private ObservableCollection<IContactCardShortModel> _selectedSOPartiallyReadyToShipContactCards;

    /// <summary>
    /// Wires the child notification view model before any initialization. It gets this instance as
    /// its parent and is set up for sale orders with email templates, with null for the middle
    /// argument. Its Model is assigned later in InitializeInternal, so Setup runs here before the
    /// child has data.
    /// </summary>
    public WarehouseSaleOrderNotificationSettingsEditViewModel(
        IValidationManager validationManager
        , ViewParams viewParams
        , NavigationManager navigationManager
        , Messenger messenger
        , EmailTemplateService emailTemplateService
        , UserService userService
        , OrderNotificationSettingsViewModel notifyCustomerContactsIfSoWasShippedFromApp)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _emailTemplateService = emailTemplateService;
        _userService = userService;

        NotifyCustomerContactsIfSoWasShippedFromApp = notifyCustomerContactsIfSoWasShippedFromApp;
        NotifyCustomerContactsIfSoWasShippedFromApp.ParentViewModel = this;
        NotifyCustomerContactsIfSoWasShippedFromApp.Setup(BusinessObjectType.SaleOrder, null, EmailTemplateType.Email);
    }

    /// <summary>
    /// Searches templates for the created-event picker; the command's result is the bool returned
    /// by the search method, which is true while the fetched page was non-empty.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchSaleOrderCreatedEmailTemplatesByNameCommand
    {
        get
        {
            return GetAsyncCommand(() => SearchSaleOrderCreatedEmailTemplatesByNameCommand, SearchSaleOrderCreatedEmailTemplatesByNameAsync);
        }
    }

    /// <summary>
    /// Runs the same query as the created-event search (sale order, OrderApproved, Email) and
    /// differs only in filling SaleOrderProcessedEmailTemplates.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchSaleOrderProcessedEmailTemplatesByNameCommand
    {
        get
        {
            return GetAsyncCommand(() => SearchSaleOrderProcessedEmailTemplatesByNameCommand, SearchSaleOrderProcessedEmailTemplatesByNameAsync);
        }
    }

    /// <summary>
    /// Builds an EmailTemplateFilter from the incoming search model, fixed to sale orders, the
    /// OrderApproved action and the Email type, and routes the results into EmailTemplates.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchSOReadyToShipTemplatesCommand
    {
        get
        {
            return GetAsyncCommand(() => SearchSOReadyToShipTemplatesCommand, (SearchFilterModel filter) => SearchEmailTemplatesAsync(EmailTemplateFilter(filter, BusinessObjectType.SaleOrder, EmailTemplateActionType.OrderApproved, EmailTemplateType.Email)));
        }
    }

    /// <summary>
    /// The getter yields null when no parent has been assigned, because of the ?. on the unset
    /// field. The setter wraps each value in a new weak reference, so assigning null stores a
    /// reference with no target.
    /// </summary>
    public WarehouseEditViewModel ParentViewModel
    {
        get { return _parentViewModel?.Target; }
        set { _parentViewModel = new WeakReferenceEx<WarehouseEditViewModel>(value); }
    }

    /// <summary>
    /// Toggling the override flips every *Validation gate below at once, so the whole view model is
    /// revalidated rather than one field. Errors are then re-announced, and RaiseCanExecuteChanged
    /// also reaches the parent. This happens only on a real change, when SetProperty returns true.
    /// </summary>
    public bool OverrideSaleOrderCustomerSettings { get => Model.OverrideSaleOrderCustomerSettings; set { if (SetProperty(() => OverrideSaleOrderCustomerSettings, () => Model.OverrideSaleOrderCustomerSettings, Model, value)) { Validate(); RaiseErrorsChanged(); RaiseCanExecuteChanged(); } } }

    /// <summary>
    /// The plain Notify... flags are read-only pass-throughs of the Model and raise no change
    /// notification here; only the NotifyEmail... flags are editable in this class.
    /// </summary>
    public bool NotifySaleOrderCreated => Model.NotifySaleOrderCreated;

    /// <summary>
    /// Turning email on or off for the created event changes NotifyEmailSaleOrderCreatedValidation,
    /// so both rules gated by it, recipients and template, are rerun; other events' fields are not
    /// revalidated.
    /// </summary>
    public bool NotifyEmailSaleOrderCreated { get => Model.NotifyEmailSaleOrderCreated; set { if (SetProperty(() => NotifyEmailSaleOrderCreated, () => Model.NotifyEmailSaleOrderCreated, Model, value)) { Validate(() => SaleOrderCreatedContactCardTo); Validate(() => SelectedSaleOrderCreatedEmailTemplate); } } }

    public ObservableCollection<IContactCardShortModel> SaleOrderCreatedContactCards { get => _saleOrderCreatedContactCards; set => SetProperty(() => SaleOrderCreatedContactCards, ref _saleOrderCreatedContactCards, value); }
    public ObservableCollection<IContactCardShortModel> SelectedSaleOrderCreatedContactCardTo { get => _selectedSaleOrderCreatedContactCardTo; set => SetProperty(() => SelectedSaleOrderCreatedContactCardTo, ref _selectedSaleOrderCreatedContactCardTo, value); }

    /// <summary>
    /// Gate for the created event's rules, true only when its email toggle and the override are
    /// both on. With the override on and email off it gives false, so an empty recipient string
    /// passes.
    /// </summary>
    public bool NotifyEmailSaleOrderCreatedValidation => NotifyEmailSaleOrderCreated && OverrideSaleOrderCustomerSettings;

    /// <summary>
    /// The attributes name their gating property. The required check at Order 0 comes before the
    /// email-list check at Order 1. The value is one semicolon-separated string in the Model, and
    /// the chosen-card collection is only derived from it at initialization.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailSaleOrderCreatedValidation))]
    [EmailListRule(Order = 1, IsEnableValidationProperty = nameof(NotifyEmailSaleOrderCreatedValidation))]
    public string SaleOrderCreatedContactCardTo { get => Model.SaleOrderCreatedContactCardTo; set => SetProperty(() => SaleOrderCreatedContactCardTo, () => Model.SaleOrderCreatedContactCardTo, Model, value); }

    public ObservableRangeCollection<EmailTemplateDto> SaleOrderCreatedEmailTemplates { get => _saleOrderCreatedEmailTemplates; set => SetProperty(() => SaleOrderCreatedEmailTemplates, ref _saleOrderCreatedEmailTemplates, value); }

    /// <summary>
    /// The template is required under the same gate as the recipients and is stored in
    /// Model.SaleOrderCreatedEmailTemplate.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailSaleOrderCreatedValidation))]
    public EmailTemplateDto SelectedSaleOrderCreatedEmailTemplate { get => Model.SaleOrderCreatedEmailTemplate; set => SetProperty(() => SelectedSaleOrderCreatedEmailTemplate, () => Model.SaleOrderCreatedEmailTemplate, Model, value); }

    public bool NotifySaleOrderProcessed => Model.NotifySaleOrderProcessed;

    /// <summary>
    /// Changing the processed toggle reruns both rules gated by
    /// NotifyEmailSaleOrderProcessedValidation: recipients and template.
    /// </summary>
    public bool NotifyEmailSaleOrderProcessed { get => Model.NotifyEmailSaleOrderProcessed; set { if (SetProperty(() => NotifyEmailSaleOrderProcessed, () => Model.NotifyEmailSaleOrderProcessed, Model, value)) { Validate(() => SaleOrderProcessedContactCardTo); Validate(() => SelectedSaleOrderProcessedEmailTemplate); } } }

    public ObservableCollection<IContactCardShortModel> SaleOrderProcessedContactCards { get => _saleOrderProcessedContactCards; set => SetProperty(() => SaleOrderProcessedContactCards, ref _saleOrderProcessedContactCards, value); }

    public ObservableCollection<IContactCardShortModel> SelectedSaleOrderProcessedContactCardTo { get => _selectedSaleOrderProcessedContactCardTo; set => SetProperty(() => SelectedSaleOrderProcessedContactCardTo, ref _selectedSaleOrderProcessedContactCardTo, value); }

    /// <summary>
    /// Gate for the processed event's rules, true only when its email toggle and the override are
    /// both on.
    /// </summary>
    public bool NotifyEmailSaleOrderProcessedValidation => NotifyEmailSaleOrderProcessed && OverrideSaleOrderCustomerSettings;

    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailSaleOrderProcessedValidation))]
    [EmailListRule(Order = 1, IsEnableValidationProperty = nameof(NotifyEmailSaleOrderProcessedValidation))]
    public string SaleOrderProcessedContactCardTo { get => Model.SaleOrderProcessedContactCardTo; set => SetProperty(() => SaleOrderProcessedContactCardTo, () => Model.SaleOrderProcessedContactCardTo, Model, value); }

    public ObservableRangeCollection<EmailTemplateDto> SaleOrderProcessedEmailTemplates { get => _saleOrderProcessedEmailTemplates; set => SetProperty(() => SaleOrderProcessedEmailTemplates, ref _saleOrderProcessedEmailTemplates, value); }

    public ObservableRangeCollection<EmailTemplateDto> EmailTemplates { get => _emailTemplates; set => SetProperty(() => EmailTemplates, ref _emailTemplates, value); }

    /// <summary>
    /// Required under the processed gate; the value lives in Model.SaleOrderProcessedEmailTemplate.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailSaleOrderProcessedValidation))]
    public EmailTemplateDto SelectedSaleOrderProcessedEmailTemplate { get => Model.SaleOrderProcessedEmailTemplate; set => SetProperty(() => SelectedSaleOrderProcessedEmailTemplate, () => Model.SaleOrderProcessedEmailTemplate, Model, value); }

    public bool NotifySaleOrderShipped => Model.NotifySaleOrderShipped;

    public bool NotifySaleOrderOnHold => Model.NotifySaleOrderOnHold;

    /// <summary>
    /// The on-hold event has no template property here, so only its recipient rule is rerun.
    /// </summary>
    public bool NotifyEmailSaleOrderOnHold { get => Model.NotifyEmailSaleOrderOnHold; set { if (SetProperty(() => NotifyEmailSaleOrderOnHold, () => Model.NotifyEmailSaleOrderOnHold, Model, value)) { Validate(() => SaleOrderOnHoldContactCardTo); } } }

    public ObservableCollection<IContactCardShortModel> SaleOrderOnHoldContactCards { get => _saleOrderOnHoldContactCards; set => SetProperty(() => SaleOrderOnHoldContactCards, ref _saleOrderOnHoldContactCards, value); }

    public ObservableCollection<IContactCardShortModel> SelectedSaleOrderOnHoldContactCardTo { get => _selectedSaleOrderOnHoldContactCardTo; set => SetProperty(() => SelectedSaleOrderOnHoldContactCardTo, ref _selectedSaleOrderOnHoldContactCardTo, value); }

    /// <summary>
    /// Gate for the on-hold recipient rules; with the override off it is false whatever the toggle
    /// says.
    /// </summary>
    public bool NotifyEmailSaleOrderOnHoldValidation => NotifyEmailSaleOrderOnHold && OverrideSaleOrderCustomerSettings;

    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailSaleOrderOnHoldValidation))]
    [EmailListRule(Order = 1, IsEnableValidationProperty = nameof(NotifyEmailSaleOrderOnHoldValidation))]
    public string SaleOrderOnHoldContactCardTo { get => Model.SaleOrderOnHoldContactCardTo; set => SetProperty(() => SaleOrderOnHoldContactCardTo, () => Model.SaleOrderOnHoldContactCardTo, Model, value); }

    /// <summary>
    /// Exposes Model.NotifySaleOrderApprovedToProcess under a different name.
    /// </summary>
    public bool NotifyUserIfSoWasApprovedToProcess => Model.NotifySaleOrderApprovedToProcess;

    /// <summary>
    /// Reruns only the approved-to-process recipient rules, since that event has no template
    /// property here.
    /// </summary>
    public bool NotifyEmailSaleOrderApprovedToProcess { get => Model.NotifyEmailSaleOrderApprovedToProcess; set { if (SetProperty(() => NotifyEmailSaleOrderApprovedToProcess, () => Model.NotifyEmailSaleOrderApprovedToProcess, Model, value)) { Validate(() => SaleOrderApprovedToProcessContactCardTo); } } }

    public ObservableCollection<IContactCardShortModel> SaleOrderApprovedToProcessContactCards { get => _saleOrderApprovedToProcessContactCards; set => SetProperty(() => SaleOrderApprovedToProcessContactCards, ref _saleOrderApprovedToProcessContactCards, value); }

    public ObservableCollection<IContactCardShortModel> SelectedSaleOrderApprovedToProcessContactCardTo { get => _selectedSaleOrderApprovedToProcessContactCardTo; set => SetProperty(() => SelectedSaleOrderApprovedToProcessContactCardTo, ref _selectedSaleOrderApprovedToProcessContactCardTo, value); }

    /// <summary>
    /// Gate for the approved-to-process recipient rules, true only when its email toggle and the
    /// override are both on.
    /// </summary>
    public bool NotifyEmailSaleOrderApprovedToProcessValidation => NotifyEmailSaleOrderApprovedToProcess && OverrideSaleOrderCustomerSettings;

    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailSaleOrderApprovedToProcessValidation))]
    [EmailListRule(Order = 1, IsEnableValidationProperty = nameof(NotifyEmailSaleOrderApprovedToProcessValidation))]
    public string SaleOrderApprovedToProcessContactCardTo { get => Model.SaleOrderApprovedToProcessContactCardTo; set => SetProperty(() => SaleOrderApprovedToProcessContactCardTo, () => Model.SaleOrderApprovedToProcessContactCardTo, Model, value); }

    public bool NotifySaleOrderReadyToShip => Model.NotifySaleOrderReadyToShip;

    /// <summary>
    /// Changing the ready-to-ship toggle reruns the rules on SaleOrderReadyToShipContactCardTo.
    /// </summary>
    public bool NotifyEmailSaleOrderReadyToShip { get => Model.NotifyEmailSaleOrderReadyToShip; set { if (SetProperty(() => NotifyEmailSaleOrderReadyToShip, () => Model.NotifyEmailSaleOrderReadyToShip, Model, value)) { Validate(() => SaleOrderReadyToShipContactCardTo); } } }

    /// <summary>
    /// Read-only here and carries no validation rule.
    /// </summary>
    public EmailTemplateDto SOReadyToShipTemplate => Model.SOReadyToShipTemplate;

    public ObservableCollection<IContactCardShortModel> SaleOrderReadyToShipContactCards { get => _saleOrderReadyToShipContactCards; set => SetProperty(() => SaleOrderReadyToShipContactCards, ref _saleOrderReadyToShipContactCards, value); }

    public ObservableCollection<IContactCardShortModel> SelectedSaleOrderReadyToShipContactCardTo { get => _selectedSaleOrderReadyToShipContactCardTo; set => SetProperty(() => SelectedSaleOrderReadyToShipContactCardTo, ref _selectedSaleOrderReadyToShipContactCardTo, value); }

    public ObservableCollection<IContactCardShortModel> SOPartiallyReadyToShipContactCards { get => _SOPartiallyReadyToShipContactCards; set => SetProperty(() => SOPartiallyReadyToShipContactCards, ref _SOPartiallyReadyToShipContactCards, value); }

    public ObservableCollection<IContactCardShortModel> SelectedSOPartiallyReadyToShipContactCards { get => _selectedSOPartiallyReadyToShipContactCards; set => SetProperty(() => SelectedSOPartiallyReadyToShipContactCards, ref _selectedSOPartiallyReadyToShipContactCards, value); }

    /// <summary>
    /// Gate for the ready-to-ship recipient rules, true only when its email toggle and the override
    /// are both on.
    /// </summary>
    public bool NotifyEmailSaleOrderReadyToShipValidation => NotifyEmailSaleOrderReadyToShip && OverrideSaleOrderCustomerSettings;

    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailSaleOrderReadyToShipValidation))]
    [EmailListRule(Order = 1, IsEnableValidationProperty = nameof(NotifyEmailSaleOrderReadyToShipValidation))]
    public string SaleOrderReadyToShipContactCardTo { get => Model.SaleOrderReadyToShipContactCardTo; set => SetProperty(() => SaleOrderReadyToShipContactCardTo, () => Model.SaleOrderReadyToShipContactCardTo, Model, value); }

    public bool NotifySOPartiallyReadyToShip => Model.NotifySOPartiallyReadyToShip;
    /// <summary>
    /// Reruns the rules on SaleOrderPartiallyReadyToShipEmail, which is gated by
    /// NotifyEmailUserSaleOrderPartiallyReadyToShipValidation on the next line.
    /// </summary>
    public bool NotifyEmailSOPartiallyReadyToShip { get => Model.NotifyEmailSOPartiallyReadyToShip; set { if (SetProperty(() => NotifyEmailSOPartiallyReadyToShip, () => Model.NotifyEmailSOPartiallyReadyToShip, Model, value)) { Validate(() => SaleOrderPartiallyReadyToShipEmail); } } }
    /// <summary>
    /// True only when NotifyEmailSOPartiallyReadyToShip and the override are both on.
    /// </summary>
    public bool NotifyEmailUserSaleOrderPartiallyReadyToShipValidation => NotifyEmailSOPartiallyReadyToShip && OverrideSaleOrderCustomerSettings;

    /// <summary>
    /// At initialization this stored string feeds two chosen-card lists:
    /// SelectedSaleOrderPartiallyReadyToShipContactCardTo and
    /// SelectedSOPartiallyReadyToShipContactCards.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailUserSaleOrderPartiallyReadyToShipValidation))]
    [EmailListRule(Order = 1, IsEnableValidationProperty = nameof(NotifyEmailUserSaleOrderPartiallyReadyToShipValidation))]
    public string SaleOrderPartiallyReadyToShipEmail { get => Model.SaleOrderPartiallyReadyToShipEmail; set => SetProperty(() => SaleOrderPartiallyReadyToShipEmail, () => Model.SaleOrderPartiallyReadyToShipEmail, Model, value); }

    public EmailTemplateDto SOPartiallyReadyToShipTemplate => Model.SOPartiallyReadyToShipTemplate;

    public bool NotifyCustomerSOPartiallyReadyToShip => Model.NotifyCustomerSOPartiallyReadyToShip;
    /// <summary>
    /// Reruns the rules on CustomerSOPartiallyReadyToShipEmail, whose gate is
    /// NotifyEmailSaleOrderPartiallyReadyToShipValidation.
    /// </summary>
    public bool NotifyEmailCustomerSOPartiallyReadyToShip { get => Model.NotifyEmailCustomerSOPartiallyReadyToShip; set { if (SetProperty(() => NotifyEmailCustomerSOPartiallyReadyToShip, () => Model.NotifyEmailCustomerSOPartiallyReadyToShip, Model, value)) { Validate(() => CustomerSOPartiallyReadyToShipEmail); } } }

    public EmailTemplateDto CustomerSOPartiallyReadyToShipTemplate => Model.CustomerSOPartiallyReadyToShipTemplate;

    public ObservableCollection<IContactCardShortModel> SaleOrderPartiallyReadyToShipContactCards { get => _saleOrderPartiallyReadyToShipContactCards; set => SetProperty(() => SaleOrderPartiallyReadyToShipContactCards, ref _saleOrderPartiallyReadyToShipContactCards, value); }

    public ObservableCollection<IContactCardShortModel> SelectedSaleOrderPartiallyReadyToShipContactCardTo { get => _selectedSaleOrderPartiallyReadyToShipContactCardTo; set => SetProperty(() => SelectedSaleOrderPartiallyReadyToShipContactCardTo, ref _selectedSaleOrderPartiallyReadyToShipContactCardTo, value); }

    /// <summary>
    /// Built from the customer toggle NotifyEmailCustomerSOPartiallyReadyToShip and the override,
    /// and used to gate CustomerSOPartiallyReadyToShipEmail below.
    /// </summary>
    public bool NotifyEmailSaleOrderPartiallyReadyToShipValidation => NotifyEmailCustomerSOPartiallyReadyToShip && OverrideSaleOrderCustomerSettings;

    /// <summary>
    /// No chosen-card list is rebuilt from this string in InitializeInternal.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailSaleOrderPartiallyReadyToShipValidation))]
    [EmailListRule(Order = 1, IsEnableValidationProperty = nameof(NotifyEmailSaleOrderPartiallyReadyToShipValidation))]
    public string CustomerSOPartiallyReadyToShipEmail { get => Model.CustomerSOPartiallyReadyToShipEmail; set => SetProperty(() => CustomerSOPartiallyReadyToShipEmail, () => Model.CustomerSOPartiallyReadyToShipEmail, Model, value); }

    public bool NotifyCustomerSOReadyToShip => Model.NotifyCustomerSOReadyToShip;

    /// <summary>
    /// Reruns the rules on CustomerSOReadyToShipEmail.
    /// </summary>
    public bool NotifyEmailCustomerSOReadyToShip { get => Model.NotifyEmailCustomerSOReadyToShip; set { if (SetProperty(() => NotifyEmailCustomerSOReadyToShip, () => Model.NotifyEmailCustomerSOReadyToShip, Model, value)) { Validate(() => CustomerSOReadyToShipEmail); } } }

    public EmailTemplateDto CustomerSOReadyToShipTemplate => Model.CustomerSOReadyToShipTemplate;

    /// <summary>
    /// Gate for the customer ready-to-ship recipient rules, true only when its email toggle and the
    /// override are both on.
    /// </summary>
    public bool NotifyEmailCustomerSOReadyToShipValidation => NotifyEmailCustomerSOReadyToShip && OverrideSaleOrderCustomerSettings;

    /// <summary>
    /// InitializeInternal matches this string against the user cards to seed
    /// SelectedCustomerSaleOrderReadyToShipContactCardTo.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailCustomerSOReadyToShipValidation))]
    [EmailListRule(Order = 1, IsEnableValidationProperty = nameof(NotifyEmailCustomerSOReadyToShipValidation))]
    public string CustomerSOReadyToShipEmail { get => Model.CustomerSOReadyToShipEmail; set => SetProperty(() => CustomerSOReadyToShipEmail, () => Model.CustomerSOReadyToShipEmail, Model, value); }

    public ObservableCollection<IContactCardShortModel> CustomerSaleOrderReadyToShipContactCards { get => _customerSaleOrderReadyToShipContactCards; set => SetProperty(() => CustomerSaleOrderReadyToShipContactCards, ref _customerSaleOrderReadyToShipContactCards, value); }
    public ObservableCollection<IContactCardShortModel> SelectedCustomerSaleOrderReadyToShipContactCardTo { get => _selectedCustomerSaleOrderReadyToShipContactCardTo; set => SetProperty(() => SelectedCustomerSaleOrderReadyToShipContactCardTo, ref _selectedCustomerSaleOrderReadyToShipContactCardTo, value); }
    /// <summary>
    /// Reruns only the shipped recipient rules, since the shipped event has no template property
    /// here.
    /// </summary>
    public bool NotifyEmailSaleOrderShipped { get => Model.NotifyEmailSaleOrderShipped; set { if (SetProperty(() => NotifyEmailSaleOrderShipped, () => Model.NotifyEmailSaleOrderShipped, Model, value)) { Validate(() => SaleOrderShippedContactCardTo); } } }

    public ObservableCollection<IContactCardShortModel> SaleOrderShippedContactCards { get => _saleOrderShippedContactCards; set => SetProperty(() => SaleOrderShippedContactCards, ref _saleOrderShippedContactCards, value); }

    public ObservableCollection<IContactCardShortModel> SelectedSaleOrderShippedContactCardTo { get => _selectedSaleOrderShippedContactCardTo; set => SetProperty(() => SelectedSaleOrderShippedContactCardTo, ref _selectedSaleOrderShippedContactCardTo, value); }

    /// <summary>
    /// Gate for the shipped recipient rules, true only when its email toggle and the override are
    /// both on.
    /// </summary>
    public bool NotifyEmailSaleOrderShippedValidation => NotifyEmailSaleOrderShipped && OverrideSaleOrderCustomerSettings;

    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailSaleOrderShippedValidation))]
    [EmailListRule(Order = 1, IsEnableValidationProperty = nameof(NotifyEmailSaleOrderShippedValidation))]
    public string SaleOrderShippedContactCardTo { get => Model.SaleOrderShippedContactCardTo; set => SetProperty(() => SaleOrderShippedContactCardTo, () => Model.SaleOrderShippedContactCardTo, Model, value); }

    public bool NotifySaleOrderPoQtyWasChanged => Model.NotifySaleOrderPoQtyWasChanged;

    /// <summary>
    /// Reruns only the recipient rules for the PoQtyWasChanged event.
    /// </summary>
    public bool NotifyEmailSaleOrderPoQtyWasChanged { get => Model.NotifyEmailSaleOrderPoQtyWasChanged; set { if (SetProperty(() => NotifyEmailSaleOrderPoQtyWasChanged, () => Model.NotifyEmailSaleOrderPoQtyWasChanged, Model, value)) { Validate(() => SaleOrderPoQtyWasChangedContactCardTo); } } }

    public ObservableCollection<IContactCardShortModel> SaleOrderPoQtyWasChangedContactCards { get => _saleOrderPoQtyWasChangedContactCards; set => SetProperty(() => SaleOrderPoQtyWasChangedContactCards, ref _saleOrderPoQtyWasChangedContactCards, value); }

    public ObservableCollection<IContactCardShortModel> SelectedSaleOrderPoQtyWasChangedContactCardTo { get => _selectedSaleOrderPoQtyWasChangedContactCardTo; set => SetProperty(() => SelectedSaleOrderPoQtyWasChangedContactCardTo, ref _selectedSaleOrderPoQtyWasChangedContactCardTo, value); }

    /// <summary>
    /// Gate for the PoQtyWasChanged recipient rules, true only when its email toggle and the
    /// override are both on.
    /// </summary>
    public bool NotifyEmailSaleOrderPoQtyWasChangedValidation => NotifyEmailSaleOrderPoQtyWasChanged && OverrideSaleOrderCustomerSettings;

    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailSaleOrderPoQtyWasChangedValidation))]
    [EmailListRule(Order = 1, IsEnableValidationProperty = nameof(NotifyEmailSaleOrderPoQtyWasChangedValidation))]
    public string SaleOrderPoQtyWasChangedContactCardTo { get => Model.SaleOrderPoQtyWasChangedContactCardTo; set => SetProperty(() => SaleOrderPoQtyWasChangedContactCardTo, () => Model.SaleOrderPoQtyWasChangedContactCardTo, Model, value); }

    /// <summary>
    /// Assigned once in the constructor and given its Model in InitializeInternal.
    /// </summary>
    public OrderNotificationSettingsViewModel NotifyCustomerContactsIfSoWasShippedFromApp { get; private set; }

    /// <summary>
    /// True only when the base reports neither validation errors nor unhandled errors. It does not
    /// run validation itself, so it reflects the last Validate calls.
    /// </summary>
    public bool IsValid()
    {
        return !HasErrors && !HasUnhandledErrors;
    }

    /// <summary>
    /// The base must initialize first; if it returns false, nothing here runs and false is passed
    /// on. Then the child view model is initialized, and only after that are users loaded and the
    /// recipient selections rebuilt.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        if (!await base.InitializeInternal())
            return false;

        // The child edits the nested settings object of this same Model, so its edits go into the
        // same DTO.
        NotifyCustomerContactsIfSoWasShippedFromApp.Model = Model.NotifyCustomerContactsIfSoWasShippedFromApp;
        await NotifyCustomerContactsIfSoWasShippedFromApp.Initialize();

        // Skip 0 with Take int.MaxValue asks for all users in a single page; the resulting cards
        // are reused for every event below.
        var userFilter = new UserFilter
        {
            Skip = 0,
            Take = int.MaxValue
        };
        var users = await _userService.Search(userFilter);
        // Each user becomes a card with its user name as both ContactName and Title, its Id as
        // OwnerId, and a fixed group named Default. ToList materializes the cards once, so every
        // collection below holds the same card instances.
        var userCards = users.Select(x => new ContactCardShortModel
        {
            ContactName = x.UserName,
            Email = x.Email,
            OwnerId = x.Id,
            Title = x.UserName,
            Group = new NameModel { Name = "Default" }
        }).ToList();

        // ObservableCollection copies the list's items into its own storage, so each event gets an
        // independent collection of the shared cards; adding or removing in one leaves the others
        // unchanged.
        SaleOrderCreatedContactCards = new ObservableCollection<IContactCardShortModel>(userCards);
        var emails = Model.SaleOrderCreatedContactCardTo?.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
        // The property pattern is false for a null or empty array, and then the chosen collection
        // is left unassigned.
        if (emails is { Length: > 0 })
        {
            // Matching uses string ==, which is ordinal and case-sensitive, so an address whose
            // case differs from the user's Email, or one that belongs to no user, yields no card.
            var selectedContactCards = SaleOrderCreatedContactCards.WhereInBy(emails, (card, email) => card.Email == email).ToList();
            SelectedSaleOrderCreatedContactCardTo = new ObservableCollection<IContactCardShortModel>(selectedContactCards);
        }

        // The same load-and-match sequence repeats for each event, reusing the emails variable;
        // only the source string and the target pair change.
        SaleOrderOnHoldContactCards = new ObservableCollection<IContactCardShortModel>(userCards);
        emails = Model.SaleOrderOnHoldContactCardTo?.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
        if (emails is { Length: > 0 })
        {
            var selectedContactCards = SaleOrderOnHoldContactCards.WhereInBy(emails, (card, email) => card.Email == email).ToList();
            SelectedSaleOrderOnHoldContactCardTo = new ObservableCollection<IContactCardShortModel>(selectedContactCards);
        }

        SaleOrderProcessedContactCards = new ObservableCollection<IContactCardShortModel>(userCards);
        emails = Model.SaleOrderProcessedContactCardTo?.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
        if (emails is { Length: > 0 })
        {
            var selectedContactCards = SaleOrderProcessedContactCards.WhereInBy(emails, (card, email) => card.Email == email).ToList();
            SelectedSaleOrderProcessedContactCardTo = new ObservableCollection<IContactCardShortModel>(selectedContactCards);
        }

        SaleOrderShippedContactCards = new ObservableCollection<IContactCardShortModel>(userCards);
        emails = Model.SaleOrderShippedContactCardTo?.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
        if (emails is { Length: > 0 })
        {
            var selectedContactCards = SaleOrderShippedContactCards.WhereInBy(emails, (card, email) => card.Email == email).ToList();
            SelectedSaleOrderShippedContactCardTo = new ObservableCollection<IContactCardShortModel>(selectedContactCards);
        }

        SaleOrderApprovedToProcessContactCards = new ObservableCollection<IContactCardShortModel>(userCards);
        emails = Model.SaleOrderApprovedToProcessContactCardTo?.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
        if (emails is { Length: > 0 })
        {
            var selectedContactCards = SaleOrderApprovedToProcessContactCards.WhereInBy(emails, (card, email) => card.Email == email).ToList();
            SelectedSaleOrderApprovedToProcessContactCardTo = new ObservableCollection<IContactCardShortModel>(selectedContactCards);
        }

        // This pair reads SaleOrderPartiallyReadyToShipEmail rather than a ...ContactCardTo
        // member.
        SaleOrderPartiallyReadyToShipContactCards = new ObservableCollection<IContactCardShortModel>(userCards);
        emails = Model.SaleOrderPartiallyReadyToShipEmail?.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
        if (emails is { Length: > 0 })
        {
            var selectedContactCards = SaleOrderPartiallyReadyToShipContactCards.WhereInBy(emails, (card, email) => card.Email == email).ToList();
            SelectedSaleOrderPartiallyReadyToShipContactCardTo = new ObservableCollection<IContactCardShortModel>(selectedContactCards);
        }

        SaleOrderReadyToShipContactCards = new ObservableCollection<IContactCardShortModel>(userCards);
        emails = Model.SaleOrderReadyToShipContactCardTo?.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
        if (emails is { Length: > 0 })
        {
            var selectedContactCards = SaleOrderReadyToShipContactCards.WhereInBy(emails, (card, email) => card.Email == email).ToList();
            SelectedSaleOrderReadyToShipContactCardTo = new ObservableCollection<IContactCardShortModel>(selectedContactCards);
        }

        // Customer ready-to-ship candidates are also the user cards, matched against
        // CustomerSOReadyToShipEmail.
        CustomerSaleOrderReadyToShipContactCards = new ObservableCollection<IContactCardShortModel>(userCards);
        emails = Model.CustomerSOReadyToShipEmail?.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
        if (emails is { Length: > 0 })
        {
            var selectedContactCards = CustomerSaleOrderReadyToShipContactCards.WhereInBy(emails, (card, email) => card.Email == email).ToList();
            SelectedCustomerSaleOrderReadyToShipContactCardTo = new ObservableCollection<IContactCardShortModel>(selectedContactCards);
        }

        SaleOrderPoQtyWasChangedContactCards = new ObservableCollection<IContactCardShortModel>(userCards);
        emails = Model.SaleOrderPoQtyWasChangedContactCardTo?.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
        if (emails is { Length: > 0 })
        {
            var selectedContactCards = SaleOrderPoQtyWasChangedContactCards.WhereInBy(emails, (card, email) => card.Email == email).ToList();
            SelectedSaleOrderPoQtyWasChangedContactCardTo = new ObservableCollection<IContactCardShortModel>(selectedContactCards);
        }

        // Reads the same string as the SaleOrderPartiallyReadyToShip block above, so both chosen
        // lists hold the same cards after initialization.
        SOPartiallyReadyToShipContactCards = new ObservableCollection<IContactCardShortModel>(userCards);
        emails = Model.SaleOrderPartiallyReadyToShipEmail?.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
        if (emails is { Length: > 0 })
        {
            var selectedContactCards = SOPartiallyReadyToShipContactCards.WhereInBy(emails, (card, email) => card.Email == email).ToList();
            SelectedSOPartiallyReadyToShipContactCards = new ObservableCollection<IContactCardShortModel>(selectedContactCards);
        }

        return true;
    }

    /// <summary>
    /// Extends the base so command-state changes also reach the parent warehouse editor.
    /// ParentViewModel is dereferenced directly, so a parent must be assigned and still alive
    /// whenever this runs, including when the override setter calls it.
    /// </summary>
    public override void RaiseCanExecuteChanged()
    {
        base.RaiseCanExecuteChanged();
        ParentViewModel.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// A call with Skip 0 replaces the list with a new collection and raises a property change;
    /// later pages append through AddRange. Example: Skip 0 returning 20 gives a new list of 20 and
    /// true, Skip 20 returning 5 grows it to 25 and true, and Skip 25 returning none leaves it and
    /// gives false. The first call must use Skip 0, because later pages append to the collection
    /// created then.
    /// </summary>
    private async Task<bool> SearchSaleOrderCreatedEmailTemplatesByNameAsync(SearchFilterModel filter)
    {
        // Passes the search model to the service with fixed sale-order, OrderApproved and Email
        // criteria.
        var emailTemplates = await _emailTemplateService.Search(filter, BusinessObjectType.SaleOrder, EmailTemplateActionType.OrderApproved, EmailTemplateType.Email);

        if (filter.Skip == 0)
        {
            SaleOrderCreatedEmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(emailTemplates);
        }
        else
        {
            SaleOrderCreatedEmailTemplates.AddRange(emailTemplates);
        }

        return emailTemplates.Count > 0;
    }

    /// <summary>
    /// Follows the same replace-or-append contract and query as the created-event search; only
    /// SaleOrderProcessedEmailTemplates is filled.
    /// </summary>
    private async Task<bool> SearchSaleOrderProcessedEmailTemplatesByNameAsync(SearchFilterModel filter)
    {
        var emailTemplates = await _emailTemplateService.Search(filter, BusinessObjectType.SaleOrder, EmailTemplateActionType.OrderApproved, EmailTemplateType.Email);

        if (filter.Skip == 0)
        {
            SaleOrderProcessedEmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(emailTemplates);
        }
        else
        {
            SaleOrderProcessedEmailTemplates.AddRange(emailTemplates);
        }

        return emailTemplates.Count > 0;
    }

    /// <summary>
    /// Copies the name text and paging from the search model and restricts the search to one order
    /// type through a single-element collection; null action or type arguments are passed through
    /// unchanged.
    /// </summary>
    private EmailTemplateFilter EmailTemplateFilter(SearchFilterModel searchFilter, BusinessObjectType orderType, EmailTemplateActionType? emailTemplateActionType, EmailTemplateType? type)
    {
        return new EmailTemplateFilter()
        {
            Name = searchFilter.Search,
            Skip = searchFilter.Skip,
            Take = searchFilter.Take,
            OrderTypes = [orderType],
            Type = type,
            ActionType = emailTemplateActionType
        };
    }

    /// <summary>
    /// Follows the same replace-or-append contract as the per-event searches, keyed on the filter's
    /// Skip, but fills the EmailTemplates list.
    /// </summary>
    private async Task<bool> SearchEmailTemplatesAsync(EmailTemplateFilter filter)
    {
        var emailTemplates = await _emailTemplateService.Search(filter);

        if (filter.Skip == 0)
        {
            EmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(emailTemplates);
        }
        else
        {
            EmailTemplates.AddRange(emailTemplates);
        }

        // The result tells the command whether the fetched page held any templates.
        return emailTemplates.Count > 0;
    }
}
