/*
 * Drives a panel that sends one email per document to the customers or vendors who own a set of
 * orders. InitData takes a BulkSendEmailModel, copies its flags, and builds one child row per
 * owner through InitOwnerContacts and CreateOwnerContactsViewModel. It also loads shortcuts and
 * the default template and picks the outbound address. The user can add customers by zone or
 * customer type, delete selected rows and toggle SelectAll, while SelectionChanged and ItemChanged
 * keep the select-all flag and the empty entry row in step. Save flushes the editor, ComposeEmails
 * builds one EmailModel per distinct valid order, and EmailService.Save sends them.
 */
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Invoice;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Models.Emails;
using OMS.Shared.Common.Providers.Smtp;
using OMS.View.Email.Models;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Newtonsoft.Json;
using OMS.ViewModels.Core.Base.Interfaces;

namespace OMS.View.Email.ViewModels;

/// <summary>
/// Overrides the panel's InitData, ClearDataInternal, CanSave and Save. Child rows live in
/// OwnerContacts, and each row holds a reference back to this instance.
/// </summary>
public class BulkSendEmailViewModel : DetailedPanelViewModel<BulkSendEmailModel>, IBulkSendEmailViewModel, ISelectableBaseViewModel, IHasEditorFlush
{
    protected readonly EmailTemplateService EmailTemplateService;
    private readonly UserService _userService;
    private readonly CompanySettingsProvider _companySettingsProvider;

    protected readonly CustomerService CustomerService;
    protected readonly VendorService VendorService;
    protected readonly IEmailService EmailService;
    protected readonly CustomerTypeService CustomerTypeService;
    protected readonly ZoneService ZoneService;
    protected readonly MessageDialog MessageDialog;
    private readonly IAppConfig _appConfig;

    private ObservableRangeCollection<EmailTemplateDto> _emailTemplates;
    private EmailTemplateDto _defaultEmailTemplate;
    private ObservableRangeCollection<EmailShortcutDto> _emailShortcuts;
    /// <summary>
    /// One row per owner. When CanEditOwners is true, one row with a null SelectedOwner is kept as
    /// the entry row for typing in another owner.
    /// </summary>
    private ObservableRangeCollection<BulkSendEmailOwnerContactsViewModel> _ownerContacts;
    private string _defaultSubject;
    private string _defaultEmailBody;
    private DateTime? _scheduleDate;
    private BusinessObjectType _objectType;
    private EmailTemplateActionType? _emailTemplateActionType;
    private bool _selectAll;
    private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
    private CustomerTypeDto _selectedCustomerType;
    private ObservableRangeCollection<NameDto> _zones;
    private NameDto _selectedZone;
    private string _outboundEmail;
    private string _emailEditorUrl;

    public BulkSendEmailViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        EmailTemplateService emailTemplateService,
        CustomerService customerService,
        IEmailService emailService,
        VendorService vendorService,
        CustomerTypeService customerTypeService,
        ZoneService zoneService,
        MessageDialog messageDialog,
        UserService userService,
        CompanySettingsProvider companySettingsProvider,
        IAppConfig appConfig) : base(validationManager, viewParams, navigationManager, messenger)
    {
        EmailTemplateService = emailTemplateService;
        CustomerService = customerService;
        EmailService = emailService;
        VendorService = vendorService;
        CustomerTypeService = customerTypeService;
        ZoneService = zoneService;
        MessageDialog = messageDialog;
        _userService = userService;
        _companySettingsProvider = companySettingsProvider;
        _appConfig = appConfig;
        // The editor address is read from configuration once, at construction, not on each
        // InitData.
        EmailEditorUrl = _appConfig.GetEmailEditorUrl();
    }

    #region Commands

    /// <summary>
    /// Each paged search returns whether its page had any items, and the command passes that result
    /// back to its caller.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchEmailTemplatesByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchEmailTemplatesByNameCommand, SearchEmailTemplatesByName);

    public AsyncDelegateCommand<SearchFilterModel> SearchZonesCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchZonesCommand, SearchZones);
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomerTypesCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomerTypesCommand, SearchCustomerTypes);

    /// <summary>
    /// Enabled only when CanAddCustomer finds a zone or a customer type chosen.
    /// </summary>
    public SimpleAsyncDelegateCommand AddCustomerCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => AddCustomerCommand, AddCustomer, CanAddCustomer);

    /// <summary>
    /// Enabled only while at least one row is selected.
    /// </summary>
    public SimpleAsyncDelegateCommand DeleteCustomerCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => DeleteCustomerCommand, DeleteCustomer, CanDeleteCustomer);   

    public DelegateCommand ClearFilterCommand => GetCommand<DelegateCommand>(() => ClearFilterCommand, ClearFilter);
    #endregion

    #region Properties
    public BusinessObjectType ObjectType
    {
        get => _objectType;
        set => SetProperty(() => ObjectType, ref _objectType, value);
    }

    public EmailTemplateActionType? EmailTemplateActionType
    {
        get => _emailTemplateActionType;
        set => SetProperty(() => EmailTemplateActionType, ref _emailTemplateActionType, value);
    }

    /// <summary>
    /// Plain auto-property with no change notice. It is read when rows are built and copied into
    /// each row, so set it before InitData or existing rows keep the old value.
    /// </summary>
    public bool CanEditOwners { get; set; }

    public bool SelectAll
    {
        get => _selectAll;
        set
        {
            // Only rows that have an owner are toggled, so the empty entry row stays unselected.
            // RaiseCanExecuteChanged lets the delete command re-check its selection rule.
            if (SetProperty(() => SelectAll, ref _selectAll, value))
            {
                foreach (var contact in OwnerContacts.Where(x => x.SelectedOwner != null))
                {
                    contact.SelectInternal(value);
                }

                RaiseCanExecuteChanged();
            }
        }
    }

    public ObservableRangeCollection<CustomerTypeDto> CustomerTypes
    {
        get => _customerTypes;
        set => SetProperty(() => CustomerTypes, ref _customerTypes, value);
    }

    public CustomerTypeDto SelectedCustomerType
    {
        get => _selectedCustomerType;
        set => SetProperty(() => SelectedCustomerType, ref _selectedCustomerType, value);
    }

    public ObservableRangeCollection<NameDto> Zones
    {
        get => _zones;
        set => SetProperty(() => Zones, ref _zones, value);
    }

    public NameDto SelectedZone
    {
        get => _selectedZone;
        set => SetProperty(() => SelectedZone, ref _selectedZone, value);
    }
    public ObservableRangeCollection<EmailTemplateDto> EmailTemplates
    {
        get => _emailTemplates;
        set => SetProperty(() => EmailTemplates, ref _emailTemplates, value);
    }

    /// <summary>
    /// False here, which leaves the RequiredRule on DefaultEmailTemplate inactive; a subclass can
    /// override this to make the template mandatory.
    /// </summary>
    public virtual bool EmailTemplateRequired => false;

    [RequiredRule(IsEnableValidationProperty = nameof(EmailTemplateRequired))]
    public EmailTemplateDto DefaultEmailTemplate
    {
        get => _defaultEmailTemplate;
        set
        {
            // SelectedTemplateChanged is started without being awaited. The base version
            // overwrites DefaultSubject and DefaultEmailBody, so any text the user typed is
            // replaced whenever the template changes.
            if (SetProperty(() => DefaultEmailTemplate, ref _defaultEmailTemplate, value))
            {
                SelectedTemplateChanged().Forget();
            }
        }
    }

    public DateTime? ScheduleDate
    {
        get => _scheduleDate;
        set => SetProperty(() => ScheduleDate, ref _scheduleDate, value);
    }

    /// <summary>
    /// Always required; it also serves as the subject for rows that have no template of their own.
    /// </summary>
    [RequiredRule]
    public string DefaultSubject
    {
        get => _defaultSubject;
        set => SetProperty(() => DefaultSubject, ref _defaultSubject, value);
    }

    public string DefaultEmailBody
    {
        get => _defaultEmailBody;
        set => SetProperty(() => DefaultEmailBody, ref _defaultEmailBody, value);
    }

    public ObservableRangeCollection<EmailShortcutDto> EmailShortcuts
    {
        get => _emailShortcuts;
        set => SetProperty(() => EmailShortcuts, ref _emailShortcuts, value);
    }

    public ObservableRangeCollection<BulkSendEmailOwnerContactsViewModel> OwnerContacts
    {
        get => _ownerContacts;
        set => SetProperty(() => OwnerContacts, ref _ownerContacts, value);
    }

    /// <summary>
    /// Text for an owner that is already listed; virtual so that subclasses can reword it.
    /// </summary>
    public virtual string OwnerErrorMessage => "Such owner already added";

    /// <summary>
    /// These four flags raise no change notice themselves, so InitData raises PropertyChanged for
    /// each one after it sets them.
    /// </summary>
    public bool HideEmailTemplate { get; set; }

    public bool HideAddContactButton { get; set; }

    public bool DoNotLoadContactCards { get; set; }

    public bool GroupByOrders { get; set; }

    public string OutboundEmail
    {
        get => _outboundEmail;
        set => SetProperty(() => OutboundEmail, ref _outboundEmail, value);
    }

    public string EmailEditorUrl
    {
        get => _emailEditorUrl;
        set => SetProperty(() => EmailEditorUrl, ref _emailEditorUrl, value);
    }

    /// <summary>
    /// Assigned from outside. Save calls TryFlushAsync on this panel before it composes anything.
    /// </summary>
    public Func<Task> EditorFlush { get; set; }

    #endregion

    /// <summary>
    /// A null template clears both subject and body. The base version does no waiting and returns a
    /// completed task, so overrides are free to load data asynchronously.
    /// </summary>
    protected virtual Task SelectedTemplateChanged()
    {
        DefaultSubject = DefaultEmailTemplate?.Subject;
        DefaultEmailBody = DefaultEmailTemplate?.EmailText;
        return Task.CompletedTask;
    }

    #region Methods

    #region Events
    public void SelectionChanged()
    {
        // Writes the field directly, because the SelectAll setter would re-select every row. A row
        // counts as done if it is selected or has no owner. For example, rows A selected, B
        // unselected and the entry row give false; selecting B makes it true. An empty collection
        // gives true.
        _selectAll = OwnerContacts.All(x => x.Selected || x.SelectedOwner == null);

        RaisePropertyChanged(() => SelectAll, false, true);
    }

    /// <summary>
    /// Returns at once unless owners may be edited.
    /// </summary>
    public async Task ItemChanged()
    {
        if (!CanEditOwners)
        {
            return;
        }

        // Adds a fresh entry row only when every row has an owner, so the list never holds more
        // than one new empty row from this step.
        if (OwnerContacts.All(x => x.SelectedOwner != null))
        {
            var empty = await CreateOwnerContactsViewModel(null, null);
            OwnerContacts.Add(empty);
        }

        // Re-runs the SelectedOwner check on every row and raises ErrorsChanged on each, so error
        // marks refresh for all rows, not just the edited one.
        foreach (var contact in OwnerContacts)
        {
            contact.Validate(() => contact.SelectedOwner);
            contact.RaiseErrorsChanged();
        }

        RaiseCanExecuteChanged();
    }
    #endregion

    /// <summary>
    /// Any input other than BulkSendEmailModel is ignored.
    /// </summary>
    protected override async Task InitData(object input)
    {
        if (input is BulkSendEmailModel model)
        {
            await Initialize();

            // ObjectType, EmailTemplateActionType and the Hide flags must be set before
            // InitOwnerContacts, because template lookup and CreateOwnerContactsViewModel read
            // them.
            ObjectType = model.ObjectType;
            EmailTemplateActionType = model.EmailTemplateActionType;

            HideEmailTemplate = model.HideEmailTemplate;
            RaisePropertyChanged(() => HideEmailTemplate, false, true);

            HideAddContactButton = model.HideAddContactButton;
            RaisePropertyChanged(() => HideAddContactButton, false, true);

            DoNotLoadContactCards = model.DoNotLoadContactCards;
            RaisePropertyChanged(() => DoNotLoadContactCards, false, true);

            GroupByOrders = model.GroupByOrders;
            RaisePropertyChanged(() => GroupByOrders, false, true);

            await InitOwnerContacts(model.Orders.ToList(), false);

            // A company setting decides whether the outbound address shown comes from the company
            // SMTP settings or from the user's own.
            var companySettings = await _companySettingsProvider.Get();
            var customerSettings = companySettings.UseCompanyEmailOnTheBulkEmailPanel 
                ? await _userService.LoadCompanySmtpSettings()
                : await _userService.LoadSmtpSettings();
            
            OutboundEmail = customerSettings.OutboundEmail;
        }
    }

    
    /// <summary>
    /// With concat false, all rows are replaced. With concat true, as AddCustomer uses it, owners
    /// already listed are skipped and new rows are put before the empty entry row. Shortcuts and
    /// the default template are reloaded on every call.
    /// </summary>
    protected async Task InitOwnerContacts(IList<BulkSendEmailOrderModel> models, bool concat = false)
    {
        try
        {
            // The collection is null on the first call and after ClearDataInternal.
            OwnerContacts ??= new ObservableRangeCollection<BulkSendEmailOwnerContactsViewModel>();

            // The finally block clears Wait even when AddCustomer is the caller, so the busy state
            // ends here before AddCustomer's own finally runs.
            Wait(true);

            var currentObjetType = ObjectType;
            // Templates and shortcuts for credit notes are looked up under AdjustmentIncreaseNote.
            // The order rows built below still carry the panel's own ObjectType.
            if (ObjectType == BusinessObjectType.CreditNote)
            {
                currentObjetType = BusinessObjectType.AdjustmentIncreaseNote;
            }

            var shortcuts = await EmailTemplateService.LoadEmailShortcuts(currentObjetType);
            // One owner id is passed per order model, so an owner with three orders appears three
            // times in this list.
            var ownersEmailTemplates = await ReturnEmailTemplate(models.Select(x => x.OwnerId).ToList(), currentObjetType);

            var listInfo = new List<MultiRecipientEmailOwnerContactsModel>();
            // The grouping key is both id and name, so the same OwnerId under two different names
            // forms two groups and two rows.
            foreach (var groupedModel in models.GroupBy(x => new { x.OwnerId, x.OwnerName }))
            {
                // An owner who is already listed is skipped as a whole, so any new orders for that
                // owner are not merged into the existing row.
                if (concat && OwnerContacts.Any(x => x.OwnerId == groupedModel.Key.OwnerId))
                {
                    continue;
                }


                // Models without OrderId, such as customers added by zone or type, give an empty
                // order list. A repeated OrderId under one owner collapses to a single entry.
                var orders = groupedModel.Where(x => x.OrderId.HasValue).Select(x => new BulkSendEmailShortOrderModel()
                {
                    Id = x.OrderId,
                    Name = x.OrderNumber,
                    BusinessObjectType = ObjectType,
                    OrderIsInvalid = x.OrderIsInvalid,
                    AdditionalInfoJSON = x.AdditionalInfoJSON
                }).DistinctBy(x => x.Id).ToList();

                listInfo.Add(new MultiRecipientEmailOwnerContactsModel
                {
                    Owner = new NameDto
                    {
                        Id = groupedModel.Key.OwnerId,
                        Name = groupedModel.Key.OwnerName
                    },
                    Orders = orders
                });
            }


            // StaticText shortcuts are left out of the list offered to the user.
            EmailShortcuts = new ObservableRangeCollection<EmailShortcutDto>(shortcuts.Where(x => x.ShortcutType != EmailShortcutType.StaticText).ToList());
            // Setting this property replaces subject and body through SelectedTemplateChanged, and
            // this happens in concat mode too.
            DefaultEmailTemplate = await EmailTemplateService.LoadDefaultTemplate(currentObjetType, EmailTemplateActionType.GetValueOrDefault());


            // The entry row is captured before any rows are added. It only matters when concat is
            // true, because otherwise the old collection is discarded.
            var emptyItem = OwnerContacts.FirstOrDefault(x => x.SelectedOwner == null);
            var ownerContactsViewModels = new List<BulkSendEmailOwnerContactsViewModel>();
            foreach (var info in listInfo)
            {
                var viewModel = await CreateOwnerContactsViewModel(info, ownersEmailTemplates);

                ownerContactsViewModels.Add(viewModel);
            }

            if (concat)
            {
                // Example: rows [A, B, entry] plus new C and D give [A, B, C, D, entry], so the
                // entry row stays last.
                if (emptyItem != null)
                {
                    var indexEmptyItem = OwnerContacts.IndexOf(emptyItem);

                    OwnerContacts.InsertRange(ownerContactsViewModels, indexEmptyItem);
                }
                else
                {
                    OwnerContacts.AddRange(ownerContactsViewModels);
                }
            }
            else
            {
                OwnerContacts = new ObservableRangeCollection<BulkSendEmailOwnerContactsViewModel>(ownerContactsViewModels);
            }


            // Adds an entry row when editing is allowed and there was none, or after a full
            // replace, which dropped the old entry row along with the old collection.
            if (CanEditOwners && (emptyItem == null || !concat))
            {
                var empty = await CreateOwnerContactsViewModel(null, null);
                OwnerContacts.Add(empty);
            }
        }
        finally
        {
            Wait(false);
        }
    }

    /// <summary>
    /// A null info builds the empty entry row, which has no owner, no orders and no template. The
    /// row is resolved from the locator, and its Initialize is awaited before any property is set.
    /// The row's template is the first one listed for its owner; if the list is null or the owner
    /// is absent, the row has none.
    /// </summary>
    protected async Task<BulkSendEmailOwnerContactsViewModel> CreateOwnerContactsViewModel(MultiRecipientEmailOwnerContactsModel info, IList<OwnerTemplates> ownersEmailTemplates)
    {
        var viewModel = DependencyLocatorBase.Resolve<BulkSendEmailOwnerContactsViewModel>();

        await viewModel.Initialize();

        viewModel.ObjectType = ObjectType;
        viewModel.EmailTemplateActionType = EmailTemplateActionType;
        viewModel.CanEditOwners = CanEditOwners;
        viewModel.ParentViewModel = this;
        viewModel.SelectedContactCardTo = new ObservableRangeCollection<MultiRecipientEmailContactModel>();
        viewModel.SelectedContactCardCC = new ObservableRangeCollection<MultiRecipientEmailContactModel>();
        viewModel.SelectedContactCardBCC = new ObservableRangeCollection<MultiRecipientEmailContactModel>();
        viewModel.Contacts = new ObservableRangeCollection<MultiRecipientEmailContactModel>();
        viewModel.SelectedEmailTemplate =
            ownersEmailTemplates?.FirstOrDefault(x => x.OwnerId == info?.Owner?.Id)?.Templates?.FirstOrDefault();
        viewModel.SelectedOwner = info?.Owner;

        // The orders are copied into a new collection that belongs to the row.
        viewModel.Orders = info?.Orders != null
            ? new ObservableRangeCollection<BulkSendEmailShortOrderModel>(info.Orders)
            : new ObservableRangeCollection<BulkSendEmailShortOrderModel>();

        viewModel.HideEmailTemplate = HideEmailTemplate;
        viewModel.RaisePropertyChanged(() => viewModel.HideEmailTemplate, false, true);

        viewModel.HideAddContactButton = HideAddContactButton;
        viewModel.RaisePropertyChanged(() => viewModel.HideAddContactButton, false, true);

        return viewModel;
    }

    /// <summary>
    /// Owner templates come from customers for CreditNote, CashSaleRefund and Invoice, and from
    /// vendors for PurchaseOrder. DirectDebitInvoice and CashSale get an empty list. Any other
    /// ObjectType throws NotSupportedException, which ends InitOwnerContacts after its finally has
    /// cleared Wait. The switch tests ObjectType, but the mapped orderType is what gets passed on.
    /// </summary>
    protected virtual async Task<IList<OwnerTemplates>> ReturnEmailTemplate(IList<long> ownerIds, BusinessObjectType orderType)
    {
        return ObjectType switch
        {
            BusinessObjectType.CreditNote or BusinessObjectType.CashSaleRefund or BusinessObjectType.Invoice
                => await CustomerService.LoadCustomersEmailTemplates(ownerIds, orderType),
            BusinessObjectType.PurchaseOrder => await VendorService.LoadVendorsEmailTemplates(ownerIds, orderType),
            BusinessObjectType.DirectDebitInvoice or BusinessObjectType.CashSale => await GetTemplatesFakeAsync(),
            _ => throw new NotSupportedException()
        };

        Task<IList<OwnerTemplates>> GetTemplatesFakeAsync()
        {
            return Task.FromResult<IList<OwnerTemplates>>(new List<OwnerTemplates>());
        }
    }

    /// <summary>
    /// With OwnerContacts null, CanSave returns false until rows are built again. The selected
    /// customer type and zone are reset through their fields, so no change notice is raised for
    /// them.
    /// </summary>
    protected override void ClearDataInternal()
    {
        EmailTemplates = null;
        DefaultEmailTemplate = null;
        OwnerContacts = null;
        DefaultSubject = null;
        DefaultEmailBody = null;
        ScheduleDate = null;
        _selectedCustomerType = null;
        _selectedZone = null;
    }

    #region Commands methods
    protected async Task<bool> SearchEmailTemplatesByName(SearchFilterModel model)
    {
        var objectType = ObjectType;
        // Same mapping of CreditNote to AdjustmentIncreaseNote as in InitOwnerContacts.
        if (ObjectType == BusinessObjectType.CreditNote)
        {
            objectType = BusinessObjectType.AdjustmentIncreaseNote;
        }

        var result = await EmailTemplateService.Search(model, objectType, EmailTemplateActionType, default(EmailTemplateType));

        // A Skip of 0 starts a fresh list, and later pages append to it.
        if (model.Skip == 0)
        {
            EmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(result);
        }
        else
        {
            EmailTemplates.AddRange(result);
        }

        return result.Any();
    }

    /// <summary>
    /// Save needs the base rule to pass, rows to exist, and every row in scope to be free of errors
    /// with at least one non-empty ';'-separated To entry. The rows in scope are the selected ones
    /// if any are selected, otherwise all rows. For example, A selected with To "a@x;" and B
    /// unselected with no To gives true, since B is out of scope.
    /// </summary>
    protected override bool CanSave()
    {
        var result = base.CanSave();

        if (OwnerContacts == null)
        {
            return false;
        }

        var anySelected = OwnerContacts.Any(x => x.Selected);
        // && binds tighter than ||, so a row passes if it is out of scope or has no errors of
        // either kind.
        var noOwnerErrors = OwnerContacts.All(x => anySelected && !x.Selected || !x.HasUnhandledErrors && !x.HasErrors);

        return OwnerContacts.All(x => anySelected && !x.Selected || x.ContactCardTo != null && x.ContactCardTo.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries).Any())
               && noOwnerErrors
               && result;
    }

    /// <summary>
    /// Sends what ComposeEmails builds; a null list (the user declined the warning) or a failed
    /// send keeps the panel open.
    /// </summary>
    protected override async Task Save()
    {
        // The flush comes first, so the composed emails use the editor's latest content.
        await this.TryFlushAsync();
        var emails = await ComposeEmails();
        if (emails != null && await EmailService.Save(emails, GroupByOrders))
        {
            await base.Save();
        }
    }

    protected virtual async Task<IList<EmailModel>> ComposeEmails()
    {
        // The scope is the same as in CanSave: the selected rows, or every row when none is
        // selected.
        var anySelected = OwnerContacts.Any(x => x.Selected);
        var ownerContacts = OwnerContacts.Where(x => !anySelected || x.Selected).ToList();

        // Invalid orders are counted before duplicates are removed, so one invalid order listed
        // under two rows counts twice.
        var invalidOrdersQty = ownerContacts.SelectMany(x => x.Orders).Count(x => x.OrderIsInvalid);

        if (invalidOrdersQty > 0)
        {
            if (MessageDialog.Show($"{invalidOrdersQty} Purchase orders are not valid. They will be skipped for sending emails.", MessageType.Question,
                    MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return null;
            }
        }

        // Invalid orders are dropped, and each remaining Id yields at most one email.
        var orders = ownerContacts.SelectMany(x => x.Orders.Where(o => !o.OrderIsInvalid)).DistinctBy(x => x.Id);

        var emails = new List<EmailModel>();

        // Full templates are loaded once, for the distinct template ids chosen on rows. Rows
        // without a template fall back to DefaultSubject and DefaultEmailBody.
        var templates = await EmailTemplateService.Load(ownerContacts.Where(x => x.SelectedEmailTemplate is { Id: not null })
            .Select(x => x.SelectedEmailTemplate.Id.Value).Distinct().ToList());

        foreach (var order in orders)
        {
            // A document maps to the first owner row that lists its Id. If the same Id sits under
            // two owners, it is sent once, and the first row wins.
            var ownerContact = ownerContacts.First(x => x.Orders.Any(y => y.Id == order.Id));


            // An order whose row has no owner id produces no email.
            if (ownerContact.SelectedOwner?.Id == null)
            {
                continue;
            }

            // The To, CC and BCC fields are split on GlobalConstants.EmailSeparators, and each
            // address is trimmed.
            var to = ownerContact.ContactCardTo.Split(GlobalConstants.EmailSeparators, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Trim()).ToList();

            var cc = (ownerContact.ContactCardCC ?? string.Empty).Split(GlobalConstants.EmailSeparators, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Trim()).ToList();

            var bcc = (ownerContact.ContactCardBCC ?? string.Empty).Split(GlobalConstants.EmailSeparators, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Trim()).ToList();

            // The first To address becomes the main recipient, and the rest of To plus all of CC
            // go into Copy. For example, To "a@x; b@x" with CC "b@x" gives To a@x and Copy [b@x]
            // after Distinct. BCC is not deduplicated.
            var mainAddress = to.First();
            to.Remove(mainAddress);


            to.AddRange(cc);

            var template = templates.FirstOrDefault(x => x.Id == ownerContact.SelectedEmailTemplate?.Id);

            // A row's own template overrides the panel defaults for both subject and body.
            // ScheduleDate is sent as UTC.
            var email = new EmailModel()
            {
                Subject = template?.Subject ?? DefaultSubject,
                Body = template?.EmailText ?? DefaultEmailBody,
                BusinessObjectType = order.BusinessObjectType,
                Copy = to.Distinct().ToList(),
                BlindCopy = bcc,
                To = mainAddress,
                NeedToParseEmailBody = true,
                NeedToAttachPdf = true,
                EntityId = order.Id,
                ScheduleDate = ScheduleDate?.ToUniversalTime(),
                AdditionalDataJson = order.AdditionalInfoJSON
            };

            // A credit note that has no additional info of its own gets JSON with NeedAttachments
            // set to false.
            if (String.IsNullOrWhiteSpace(order.AdditionalInfoJSON))
            {
                switch (ownerContact.ObjectType)
                {

                    case BusinessObjectType.CreditNote:
                        email.AdditionalDataJson = JsonConvert.SerializeObject(new InvoiceEmailAdditionalDataDto() { NeedAttachments = false });
                        break;
                }

            }

            // PurchaseOrder sets VendorId, and DirectDebitInvoice, CreditNote and Invoice set
            // CustomerId. Other types, such as CashSale and CashSaleRefund, get neither.
            switch (ownerContact.ObjectType)
            {
                case BusinessObjectType.PurchaseOrder:
                    email.VendorId = ownerContact.SelectedOwner.Id;
                    break;
                case BusinessObjectType.DirectDebitInvoice:
                case BusinessObjectType.CreditNote:
                case BusinessObjectType.Invoice:
                    email.CustomerId = ownerContact.SelectedOwner.Id;
                    break;

            }


            emails.Add(email);
        }

        return emails;
    }

    /// <summary>
    /// Uses the same paging pattern as SearchEmailTemplatesByName: the first page replaces the
    /// list, later pages append, and the result says whether anything came back.
    /// </summary>
    protected async Task<bool> SearchCustomerTypes(SearchFilterModel filter)
    {
        var result = await CustomerTypeService.Search(new CustomerTypeFilter(filter.GetNameFilter()));

        if (filter.Skip == 0)
        {
            CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(result);
        }
        else
        {
            CustomerTypes.AddRange(result);
        }

        return result.Any();
    }

    protected async Task<bool> SearchZones(SearchFilterModel filter)
    {
        // ActiveState.All is passed, so the zone search covers every active state.
        var result = await ZoneService.SearchByName(new ZoneFilter(filter.GetNameFilter(), ActiveState.All));

        if (filter.Skip == 0)
        {
            Zones = new ObservableRangeCollection<NameDto>(result);
        }
        else
        {
            Zones.AddRange(result);
        }

        return result.Any();
    }

    protected bool CanAddCustomer()
    {
        // Either filter on its own is enough to enable adding customers.
        return SelectedZone?.Id != null || SelectedCustomerType?.Id != null;
    }

    protected async Task AddCustomer()
    {
        // Wait is cleared in finally, so an exception from the load does not leave it on.
        Wait(true);

        try
        {
            // Customers become order models with no OrderId, so the rows added for them carry no
            // orders. Passing concat true keeps the rows already shown.
            var customers = (await CustomerService.LoadForSaleOrderSplit(SelectedZone?.Id, SelectedCustomerType?.Id)).Select(
                x => new BulkSendEmailOrderModel()
                {
                    OwnerId = x.Id.Value,
                    OwnerName = x.Name
                }).ToList();

            await InitOwnerContacts(customers, true);
        }
        finally
        {
            Wait(false);
        }
    }

    protected bool CanDeleteCustomer()
    {
        // Returns false while no rows exist yet.
        return OwnerContacts?.Any(x => x.Selected) ?? false;
    }

    protected async Task DeleteCustomer()
    {
        // The selection is copied first, so RemoveRange does not enumerate the live collection.
        var selectedOwners = OwnerContacts.Where(x => x.Selected).ToList();

        OwnerContacts.RemoveRange(selectedOwners);

        // ItemChanged restores an entry row if the removed set left none, and re-validates the
        // remaining rows.
        await ItemChanged();
    }

    /// <summary>
    /// Clearing both filters disables AddCustomer. Every row, the entry row included, is then
    /// deselected, and SelectionChanged recomputes SelectAll without running its setter.
    /// </summary>
    protected virtual void ClearFilter()
    {
        SelectedCustomerType = null;
        SelectedZone = null;

        foreach (var owner in OwnerContacts)
        {
            owner.SelectInternal(false);
        }

        SelectionChanged();
    }

    #endregion

    #endregion
}
