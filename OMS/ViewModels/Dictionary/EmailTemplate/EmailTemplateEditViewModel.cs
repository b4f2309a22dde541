/*
 * Backs a window that edits one message template (email, SMS or popup) for a document type,
 * loading it through the template service and saving it back. Navigation parameters are read first
 * in InitViewParamsInternal; InitializeInternal then loads the model, checks the name, and builds
 * the editor link and role group list. The document type is held in its own field rather than in
 * the model. Its setter and the Type setter re-derive the offered actions, the forced channel, the
 * shortcut list and the dependent visibility flags. Save validates, flushes the embedded editor,
 * copies the separately held values back into the model, stores it, snapshots ModelOriginal,
 * notifies the template list and closes the window.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Core.Navigation;
using Microsoft.VisualStudio.Threading;
using OMS.Attributes;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Managers;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Security;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Notification;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.Emails;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Settings.Notifications.Helpers;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.Dictionary.EmailTemplate;

public partial class EmailTemplateEditViewModel : EditViewModel<Models.Shared.Dictionaries.EmailTemplate.EmailTemplateDto>, IHasEditorFlush
{
    private readonly NavigationExplorer _navigationExplorer;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly EmailTemplateService _emailTemplateService;
    private readonly CustomerTypeService _customerTypeService;
    private readonly RoleGroupsService _roleGroupsService;
    private readonly IAppConfig _appConfig;
    private readonly TagNotificationTemplateDefaults _tagTemplateDefaults;
    private readonly TagNotificationTemplateShortcutHelper _tagTemplateShortcutHelper;
    /// <summary>
    /// Filled by LoadEmailShortcuts, which replaces it with a new collection on each reload rather
    /// than editing it in place.
    /// </summary>
    private ObservableRangeCollection<EmailShortcutDto> _emailShortcuts;
    private bool _isNameUnique;
    private List<BusinessObjectType> _orderTypes;
    private EmailTemplateActionType[] _actionTypes;
    private IList<RoleGroupDto> _roleGroups;
    private RoleGroupDto _selectedRoleGroup;
    /// <summary>
    /// Held outside Model until Save writes it to Model.OrderType; null for a new template until
    /// the user picks one.
    /// </summary>
    private BusinessObjectType? _orderType;
    /// <summary>
    /// True only when the view was opened with both a workflow event and a workflow channel; set in
    /// InitViewParamsInternal.
    /// </summary>
    private bool _isPickOrderWorkflowTemplate;
    private bool _isTagNotificationTemplate;
    private readonly EmailTemplateActionType[] _allEmailTemplateActionTypes;
    private readonly EmailTemplateActionType[] _defaultEmailTemplateActionTypes;
    /// <summary>
    /// Built once in InitializeInternal, and stays null unless the template is an email with an
    /// editor id.
    /// </summary>
    private string _emailEditorUrl;
    private ObservableRangeCollection<CustomerTypeDto> _customerTypes;

    /// <summary>
    /// Stores the services and fixes the action and document type lists, starting with the default
    /// action set.
    /// </summary>
    public EmailTemplateEditViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
        Messenger messenger, NavigationExplorer navigationExplorer, CompanySettingsProvider companySettingsProvider,
        EmailTemplateService emailTemplateService, CustomerTypeService customerTypeService, RoleGroupsService roleGroupsService,
        IAppConfig appConfig, TagNotificationTemplateDefaults tagTemplateDefaults,
        TagNotificationTemplateShortcutHelper tagTemplateShortcutHelper)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
        _companySettingsProvider = companySettingsProvider;
        _emailTemplateService = emailTemplateService;
        _customerTypeService = customerTypeService;
        _roleGroupsService = roleGroupsService;
        _appConfig = appConfig;
        _tagTemplateDefaults = tagTemplateDefaults;
        _tagTemplateShortcutHelper = tagTemplateShortcutHelper;

        // The default action set has the actions the document types start with (Task, Printing);
        // only purchase orders also get Proposal and Acceptance.
        _defaultEmailTemplateActionTypes =
        [
            EmailTemplateActionType.New,
            EmailTemplateActionType.Modified,
            EmailTemplateActionType.PickupOrder,
            EmailTemplateActionType.DeliveryOrder,
            EmailTemplateActionType.FinishingScanning,
            EmailTemplateActionType.Printing,
            EmailTemplateActionType.Task,
        ];
        // Has two more entries than the default set, so the set in use is told apart by length: 7
        // for the default, 9 for the full set.
        _allEmailTemplateActionTypes = [.. _defaultEmailTemplateActionTypes, EmailTemplateActionType.Proposal, EmailTemplateActionType.Acceptance];
        _actionTypes = _defaultEmailTemplateActionTypes;

        // The document types a template is made for, as the template list offers them.
        _orderTypes =
        [
            BusinessObjectType.EmailTemplateTranslation, BusinessObjectType.Order, BusinessObjectType.ScheduledTask,
            BusinessObjectType.OrderAddress, BusinessObjectType.OrderUserTask, BusinessObjectType.Undefined,
            BusinessObjectType.User, BusinessObjectType.StorageEntry, BusinessObjectType.Payment, BusinessObjectType.Session,
            BusinessObjectType.Particle, BusinessObjectType.Reduction, BusinessObjectType.Invoice, BusinessObjectType.InvoicePosition,
            BusinessObjectType.Quote, BusinessObjectType.QuoteItem, BusinessObjectType.Recipe, BusinessObjectType.RecipeSource,
            BusinessObjectType.StorageMoveJob, BusinessObjectType.CooPost, BusinessObjectType.CooPostCellsStatus,
            BusinessObjectType.Location, BusinessObjectType.UOM, BusinessObjectType.Customer, BusinessObjectType.Supplier,
            BusinessObjectType.Product, BusinessObjectType.Employee, BusinessObjectType.OrderUnitOfMeasure,
        ];
    }

    /// <summary>
    /// The template is a pick order workflow template (opened with a workflow event and channel)
    /// for pick orders.
    /// </summary>
    public bool IsPickOrderWorkflowCardTemplate => _isPickOrderWorkflowTemplate && OrderType == BusinessObjectType.PickOrder;

    /// <summary>
    /// The template as last saved: UpdateModelOriginal copies the model into it after a save.
    /// </summary>
    public Models.Shared.Dictionaries.EmailTemplate.EmailTemplateDto ModelOriginal { get; private set; }

    /// <summary>
    /// Makes a copy of the saved model the template as last saved (ModelOriginal).
    /// </summary>
    private void UpdateModelOriginal()
    {
        // A JSON round trip gives a deep copy, so later edits to Model do not reach ModelOriginal.
        ModelOriginal = Model == null
            ? null
            : Newtonsoft.Json.JsonConvert.DeserializeObject<Models.Shared.Dictionaries.EmailTemplate.EmailTemplateDto>(
                Newtonsoft.Json.JsonConvert.SerializeObject(Model));
    }

    /// <summary>
    /// Paged search for the customer type picker; each page is handled by SearchCustomerTypeName.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomerTypeByNameCommand => GetAsyncCommand(() => SearchCustomerTypeByNameCommand, SearchCustomerTypeName);

    public bool IsNameUnique
    {
        get => _isNameUnique;
        set => SetProperty(() => IsNameUnique, ref _isNameUnique, value);
    }

    /// <summary>
    /// Rules run in their Order: required first, then server uniqueness, then the 255-character
    /// limit.
    /// </summary>
    [RequiredRule(Order = 0)]
    [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
    [StringLengthRule(255, Order = 2)]
    public string Name
    {
        get => Model.Name;
        set
        {
            // Every name change starts a server uniqueness check that finishes later and then
            // revalidates Name.
            SetProperty(() => Name, () => Model.Name, Model, value);
            ValidateNameUnique();
        }
    }

    /// <summary>
    /// Subject is required only for emails; for popups it is shown as Title but optional, and for
    /// SMS it is hidden.
    /// </summary>
    public bool EnableSubjectValidation => Type == EmailTemplateType.Email;

    public bool IsSubjectVisible => Type is EmailTemplateType.Email or EmailTemplateType.Popup;

    public string SubjectLabel => Type == EmailTemplateType.Popup ? "Title" : "Subject";

    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(EnableSubjectValidation))]
    [StringLengthRule(255, Order = 2)]
    public string Subject
    {
        get => Model.Subject;
        set => SetProperty(() => Subject, () => Model.Subject, Model, value);
    }

    [RequiredRule(Order = 0)]
    public BusinessObjectType? OrderType
    {
        get => _orderType;
        set
        {
            // The rest runs only when the value actually changed, so assigning the same type again
            // keeps the user's action choice.
            if (SetProperty(() => OrderType, ref _orderType, value))
            {
                LoadEmailShortcuts().Forget();

                // Resets the action on every type change: these six types start on Printing and
                // any other type starts on Task. For example, choosing PurchaseOrder sets Task.
                if (OrderType is BusinessObjectType.StockTransfer or BusinessObjectType.IncomingGoods or BusinessObjectType.Shipment or BusinessObjectType.Returns or BusinessObjectType.ConsolidatedInvoice or BusinessObjectType.ProductionOrder)
                {
                    ActionType = EmailTemplateActionType.Printing;
                }
                else
                {
                    ActionType = EmailTemplateActionType.Task;
                }

                // The length test tells which set is in use. Choosing PurchaseOrder while 7
                // actions are offered switches to the 9-entry set; choosing any other type while 9
                // are offered switches back to 7.
                if (value == BusinessObjectType.PurchaseOrder && ActionTypes.Length == _defaultEmailTemplateActionTypes.Length)
                {
                    ActionTypes = _allEmailTemplateActionTypes;
                }
                else if (value != BusinessObjectType.PurchaseOrder && ActionTypes.Length == _allEmailTemplateActionTypes.Length)
                {
                    ActionTypes = _defaultEmailTemplateActionTypes;

                    // Proposal and Acceptance exist only in the full set, so an action left on one
                    // of them is moved to Task.
                    if (ActionType is EmailTemplateActionType.Proposal or EmailTemplateActionType.Acceptance)
                    {
                        ActionType = EmailTemplateActionType.Task;
                        RaisePropertyChanged(() => ActionType);
                    }
                }

                if (value == BusinessObjectType.SaleOrder)
                {
                    // Adds QuotesManagement, as a new array, to whichever set the steps above left
                    // in place.
                    ActionTypes = [.. ActionTypes, EmailTemplateActionType.QuotesManagement];
                }

                // These types send only email. The channel is forced through the Type setter,
                // which also revalidates Subject and EmailText and reloads shortcuts.
                if (OrderType is BusinessObjectType.Customer or BusinessObjectType.ConsolidatedInvoice or BusinessObjectType.ChangeShippingPlace or BusinessObjectType.UserTaskProductionOrder)
                {
                    Type = EmailTemplateType.Email;
                }

                // UserTask templates are forced to popup, which makes IsUserTaskPopupTemplate
                // true.
                if (OrderType is BusinessObjectType.UserTask)
                {
                    Type = EmailTemplateType.Popup;
                }

                // These computed properties depend on OrderType but have no setters of their own,
                // so their change is raised here.
                RaisePropertyChanged(() => CanChangeOrderActionType);
                RaisePropertyChanged(() => CanChangeOrderType);
                RaisePropertyChanged(() => IsPickOrderWorkflowCardTemplate);
                RaisePropertyChanged(() => IsPickDetailsFilterVisible);
                RaisePropertyChanged(() => IsUserTaskPopupTemplate);
            }
        }
    }

    public List<BusinessObjectType> OrderTypes => _orderTypes;
    public bool IsDefault => Model.IsDefault;
    public EmailTemplateActionType ActionType
    {
        get => Model.ActionType;
        set => SetProperty(() => ActionType, () => Model.ActionType, Model, value);
    }
    /// <summary>
    /// The OrderType setter replaces this as a whole array and never changes it in place.
    /// </summary>
    public EmailTemplateActionType[] ActionTypes
    {
        get => _actionTypes;
        set => SetProperty(() => ActionTypes, ref _actionTypes, value);
    }

    public EmailTemplateType Type
    {
        get => Model.Type;
        set
        {
            if (SetProperty(() => Type, () => Model.Type, Model, value))
            {
                // SMS templates carry no subject, so any subject text is cleared when switching to
                // SMS.
                if (Type == EmailTemplateType.Sms)
                {
                    Subject = null;
                }

                // The Subject and EmailText rules depend on Type (subject required only for email,
                // a 170-character limit for SMS, 300 for popup), so both are rechecked against the
                // new type.
                Validate(() => Subject);
                Validate(() => EmailText);

                // Shortcuts differ for SMS, and pick order workflow filtering uses Type, so the
                // list is reloaded.
                LoadEmailShortcuts().Forget();

                RaisePropertyChanged(() => IsPickOrderWorkflowCardTemplate);
                RaisePropertyChanged(() => IsPickDetailsFilterVisible);
                RaisePropertyChanged(() => IsUserTaskPopupTemplate);
                RaisePropertyChanged(() => IsPlainOnly);
                RaisePropertyChanged(() => IsSubjectVisible);
                RaisePropertyChanged(() => SubjectLabel);
            }
        }
    }

    public bool IsSms => Type == EmailTemplateType.Sms;

    public bool IsPopup => Type == EmailTemplateType.Popup;

    public bool ShowPcNumber => Model.ShowPcNumber;
    public bool ShowCustomerName => Model.ShowCustomerName;
    public bool ShowShipOrderNumber => Model.ShowShipOrderNumber;
    public bool ShowZone => Model.ShowZone;
    public bool ShowPallets => Model.ShowPallets;
    public bool ShowLines => Model.ShowLines;
    public bool ShowQty => Model.ShowQty;
    public bool ShowFollowUp => Model.ShowFollowUp;
    public bool ShowFulfillmentSummary => Model.ShowFulfillmentSummary;
    public bool ShowOnlyShortPickedDetails => Model.ShowOnlyShortPickedDetails;
    /// <summary>
    /// Shows the pick detail options only for emails in a pick order workflow template.
    /// </summary>
    public bool IsPickDetailsFilterVisible => IsPickOrderWorkflowCardTemplate && Type == EmailTemplateType.Email;
    public bool IsUserTaskPopupTemplate => IsPopup && OrderType == BusinessObjectType.UserTask;
    public bool ShowUserTaskDocumentNumber => Model.ShowUserTaskDocumentNumber;
    public bool ShowUserTaskAssignee => Model.ShowUserTaskAssignee;
    public bool ShowUserTaskDueDate => Model.ShowUserTaskDueDate;
    public bool ShowUserTaskStatus => Model.ShowUserTaskStatus;
    public bool ShowUserTaskCustomerOrVendor => Model.ShowUserTaskCustomerOrVendor;
    public IList<RoleGroupDto> RoleGroups => _roleGroups;
    /// <summary>
    /// Makes SelectedRoleGroup required only for UserTaskActionNotification templates.
    /// </summary>
    public bool EnableRoleValidation => OrderType == BusinessObjectType.UserTaskActionNotification;

    [RequiredRule(IsEnableValidationProperty = nameof(EnableRoleValidation))]
    public RoleGroupDto SelectedRoleGroup
    {
        get => _selectedRoleGroup;
        set => SetProperty(() => SelectedRoleGroup, ref _selectedRoleGroup, value);
    }

    /// <summary>
    /// Enables the action picker only for these document types; other types keep the action the
    /// OrderType setter chose.
    /// </summary>
    public bool CanChangeOrderActionType =>
        OrderType is BusinessObjectType.General
        or BusinessObjectType.SaleOrder
        or BusinessObjectType.Quote
        or BusinessObjectType.PurchaseOrder
        or BusinessObjectType.StockTransfer
        or BusinessObjectType.Shipping
        or BusinessObjectType.Measurements
        or BusinessObjectType.ProductionOrder
        or BusinessObjectType.PickOrder
        or BusinessObjectType.DeliveryNotification;
    /// <summary>
    /// Customer, ConsolidatedInvoice and ChangeShippingPlace are also the types whose channel the
    /// OrderType setter forces to email.
    /// </summary>
    public bool CanChangeOrderType => OrderType is not (BusinessObjectType.Customer or BusinessObjectType.ConsolidatedInvoice or BusinessObjectType.ChangeShippingPlace or BusinessObjectType.DeliveryNotification);


    [RequiredRule(Order = 0)]
    [StringLengthRule(170, Order = 1, IsEnableValidationProperty = nameof(IsSms), ErrorMessageCode = "v_tooManyCharactersForSms")]
    [StringLengthRule(300, Order = 2, IsEnableValidationProperty = nameof(IsPopup), ErrorMessageCode = "v_tooManyCharactersForPopup")]
    public string EmailText
    {
        get => Model.EmailText;
        set => SetProperty(() => EmailText, () => Model.EmailText, Model, value);
    }

    /// <summary>
    /// Only email templates allow formatted text; SMS and popup text is plain.
    /// </summary>
    public bool IsPlainOnly => Type != EmailTemplateType.Email;

    public string EmailEditorUrl => _emailEditorUrl;

    /// <summary>
    /// Assigned from outside the view model. When set, Save awaits it after validation and before
    /// the model is sent.
    /// </summary>
    public Func<Task> EditorFlush { get; set; }
    public ObservableRangeCollection<EmailShortcutDto> EmailShortcuts
    {
        get => _emailShortcuts;
        set => SetProperty(() => EmailShortcuts, ref _emailShortcuts, value);
    }
    public ObservableRangeCollection<CustomerTypeDto> CustomerTypes
    {
        get => _customerTypes;
        set => SetProperty(() => CustomerTypes, ref _customerTypes, value);
    }
    public CustomerTypeDto CustomerType => Model.CustomerType;

    protected override void InitViewParamsInternal()
    {
        // A null Id means a new template; InitializeInternal loads a stored one only when Id has a
        // value.
        Id = ViewParams.Get<long?>("Id");
        // Both parameters must be present; either one alone leaves the flag false.
        _isPickOrderWorkflowTemplate =
            ViewParams.HasValue<UserNotificationCategory>("WorkflowEventType")
            && ViewParams.HasValue<EmailTemplateType>("WorkflowChannelType");
        // Set when ViewParams reports a value for this key.
        _isTagNotificationTemplate = ViewParams.HasValue<bool>("TagNotificationTemplate");
    }

    protected override async Task<bool> InitializeInternal()
    {
        if (Id.HasValue)
        {
            Model = await _emailTemplateService.Get(Id.Value);
            // The stored document type, through its setter (which offers its actions); the stored
            // action is kept.
            var actionType = Model.ActionType;
            OrderType = Model.OrderType;
            ActionType = actionType;
        }

        // The base step runs only after the stored model and its document type are in place.
        var result = await base.InitializeInternal();
        // Checks the loaded name at once, so a duplicate is flagged before the user edits
        // anything.
        ValidateNameUnique();

        var companySettings = await _companySettingsProvider.Get();
        // Passes true only when settings exist and EnableSendingEmailSms is true; null settings
        // count as false.
        await _emailTemplateService.ShowEmailCheck(companySettings?.EnableSendingEmailSms == true);

        // The editor link exists only for email templates with a stored editor id. For example, id
        // "abc" gives the API base URL followed by TemplateEditor/Editor?templateId=abc.
        if (Model.Type == EmailTemplateType.Email && !string.IsNullOrWhiteSpace(Model.EmailTemplateEditorId))
        {
            _emailEditorUrl = _appConfig.InternalMeadowApiUrl + "TemplateEditor/Editor?templateId=" + Model.EmailTemplateEditorId;
        }

        if (OrderType is BusinessObjectType.Customer or BusinessObjectType.Address)
        {
            // Take = int.MaxValue asks for all role groups in one page.
            _roleGroups = await _roleGroupsService.Search(new Models.Shared.Base.Filter.NameFilter { Take = int.MaxValue });

            // Workflow templates leave SelectedRoleGroup unset, and Save does not write RoleId for
            // them.
            if (!_isPickOrderWorkflowTemplate)
            {
                // Stays null when no group matches Model.RoleId.
                SelectedRoleGroup = _roleGroups.FirstOrDefault(x => x.Id == Model.RoleId);
            }
        }

        return result;
    }

    protected override async Task<bool> Save(BaseChildControl window)
    {
        // Stops before anything is written if any rule fails, leaving the window open.
        if (Validate() != ValidationResult.Successful)
        {
            return false;
        }

        // Runs before the model is sent, so anything the flush delegate writes is included in the
        // save.
        if (EditorFlush != null)
        {
            await EditorFlush();
        }

        // The document type and the role group are kept apart from the model; they go back into it.
        Model.OrderType = OrderType!.Value;
        // RoleId is written only when role groups were loaded in InitializeInternal; otherwise the
        // stored RoleId stays as loaded.
        if (_roleGroups != null && !_isPickOrderWorkflowTemplate)
        {
            Model.RoleId = SelectedRoleGroup?.Id;
        }

        // A new template takes its id from the service's return value; an existing one keeps its
        // id.
        if (Model.Id == null)
        {
            var newId = await _emailTemplateService.Save(Model);
            Model.Id = newId;
        }
        else
        {
            await _emailTemplateService.Save(Model);
        }

        // The snapshot is taken only after the save call returns, so it matches what was sent.
        UpdateModelOriginal();
        // Sends the saved model so the template list can refresh, then closes the window with the
        // model as a non-cancelled result.
        Messenger.Send(EventMessageTypes.RefreshEmailTemplateList, Model);
        NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = false, Result = Model });
        return true;
    }

    /// <summary>
    /// Declared async void, so callers in setters and initialization do not wait; IsNameUnique and
    /// the Name error update when the server answers.
    /// </summary>
    private async void ValidateNameUnique()
    {
        // An empty name skips the server call; the RequiredRule on Name reports it instead.
        if (String.IsNullOrEmpty(Name))
        {
            IsNameUnique = true;
        }
        else
        {
            // Id is null for a new template; the service receives both Id and Name.
            IsNameUnique = await _emailTemplateService.NameUnique(Id, Name);
        }

        // ServerUniqueRule reads IsNameUnique, so Name is revalidated after it changes, and
        // commands re-query whether they can run.
        Validate(() => Name);
        RaiseCanExecuteChanged();
    }

    private void ApplyTagNotificationPopupDefaults()
    {
        if (!_isTagNotificationTemplate || Type != EmailTemplateType.Popup)
        {
            return;
        }

        if (string.IsNullOrWhiteSpace(Subject))
        {
            Subject = _tagTemplateDefaults.Title;
        }

        if (string.IsNullOrWhiteSpace(EmailText))
        {
            EmailText = _tagTemplateDefaults.Body(OrderType);
        }
    }

    private async Task LoadEmailShortcuts()
    {
        // Without a document type there is nothing to load, so the list is emptied.
        if (OrderType == null)
        {
            EmailShortcuts = [];
            return;
        }

        // The second argument asks for the SMS variant when Type is Sms.
        var shortcuts = await _emailTemplateService.LoadEmailShortcuts(OrderType.Value, Type == EmailTemplateType.Sms);

        // For pick order workflow templates, only the shortcuts the helper allows for the channel
        // and the model's workflow event remain.
        if (_isPickOrderWorkflowTemplate && OrderType == BusinessObjectType.PickOrder)
        {
            var workflowEventType = Model?.WorkflowEventType;
            shortcuts = shortcuts
                .Where(x => PickOrderWorkflowSettingsHelper.IsWorkflowSupportedShortcut(
                    x.ShortcutType,
                    Type,
                    workflowEventType))
                .ToList();
        }

        // Runs for every template; the helper receives the tag-template flag and the document
        // type.
        shortcuts = _tagTemplateShortcutHelper.Append(shortcuts, _isTagNotificationTemplate, OrderType);

        // Assigning a new collection raises a single EmailShortcuts change instead of one per
        // item.
        EmailShortcuts = new ObservableRangeCollection<EmailShortcutDto>(shortcuts);
    }

    private async Task<bool> SearchCustomerTypeName(SearchFilterModel filter)
    {
        var customerTypes = await _customerTypeService.Search(new CustomerTypeFilter(filter.GetNameFilter()));
        // Skip 0 marks a fresh search, so the list is replaced; later pages are appended to it.
        if (filter.Skip == 0)
        {
            CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypes);
        }
        else
        {
            CustomerTypes.AddRange(customerTypes);
        }

        // True when this page returned any item; false tells the caller the search found nothing
        // more.
        return customerTypes.Any();
    }
}
