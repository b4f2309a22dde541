/*
 * Edits the customer order update notification settings of a warehouse model by splitting the
 * stored recipient list into editable parts: one frequency for each fixed role, one row for every
 * internal user and one row for each external e-mail. InitializeInternal must run first, because
 * it builds those collections, reads both role frequencies and picks the e-mail template, either
 * the stored one or a default. Template commands search with paging and open an edit dialog, and
 * the result replaces the selected template. Adding or removing an external e-mail rebuilds the
 * Recipients list on the shared settings object from the current values, dropping anything set to
 * Off.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Attributes;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Notifications;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Settings.Notifications;
using ResourceFiles = OMS.Resources.Dictionary;

namespace OMS.ViewModels.Warehouse;

public class WarehouseCustomerOrderUpdatesNotificationSettingsEditViewModel : EditViewModel<WarehouseNotificationSettingsDto>
{
    /// <summary>
    /// Remote services used while loading users and templates and when searching templates; the
    /// navigator opens the template edit dialog.
    /// </summary>
    private readonly EmailTemplateService _emailTemplateService;
    private readonly UserService _userService;
    private readonly NavigationExplorer _navigationExplorer;

    /// <summary>
    /// Held weakly, so this view model does not keep its parent alive; the getter returns null
    /// until the setter has run.
    /// </summary>
    private WeakReferenceEx<WarehouseEditViewModel> _parentViewModel;
    /// <summary>
    /// Both row collections are null until InitializeInternal fills them, and the rebuild reads
    /// them as its source of recipients.
    /// </summary>
    private ObservableCollection<CustomerOrderUpdatesRecipientRowModel> _customerOrderUpdatesInternalUsers;
    private ObservableCollection<CustomerOrderUpdatesExternalEmailRowModel> _customerOrderUpdatesExternalEmails;
    /// <summary>
    /// Raw text of the add-address box; it is trimmed only when it is checked or added.
    /// </summary>
    private string _newCustomerOrderUpdatesExternalEmail;
    /// <summary>
    /// Search results: the collection is replaced when a search starts at Skip 0 and appended to
    /// for later pages.
    /// </summary>
    private 
        ObservableRangeCollection<EmailTemplateDto> _customerOrderUpdatesEmailTemplates;
    private EmailTemplateDto
        _customerOrderUpdatesEmailTemplate;
    /// <summary>
    /// Only InitializeInternal sets the two role frequencies, taking them from the first recipient
    /// of each role, or Off if there is none.
    /// </summary>
    private CustomerOrderUpdatesFrequency _customerOrderUpdatesAssignedSalesRepFrequency;
    private CustomerOrderUpdatesFrequency _customerOrderUpdatesSaleOrderCreatedByFrequency;

    public WarehouseCustomerOrderUpdatesNotificationSettingsEditViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
        EmailTemplateService  emailTemplateService, UserService userService, NavigationExplorer navigationExplorer) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _emailTemplateService = emailTemplateService;
        _userService = userService;
        _navigationExplorer = navigationExplorer;
    }

    #region Commands

    /// <summary>
    /// The command's result tells its caller whether this page of the search found any template.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomerOrderUpdatesEmailTemplatesByNameCommand =>
        GetAsyncCommand(() => SearchCustomerOrderUpdatesEmailTemplatesByNameCommand, SearchCustomerOrderUpdatesEmailTemplatesByNameAsync);

    public DelegateCommand EditCustomerOrderUpdatesEmailTemplateCommand =>
        GetCommand(() => EditCustomerOrderUpdatesEmailTemplateCommand, EditCustomerOrderUpdatesEmailTemplate);

    /// <summary>
    /// Enabled only while CanAddCustomerOrderUpdatesExternalEmail holds, meaning the text is a
    /// valid address that is not already listed.
    /// </summary>
    public DelegateCommand AddCustomerOrderUpdatesExternalEmailCommand =>
        GetCommand(() => AddCustomerOrderUpdatesExternalEmailCommand, AddCustomerOrderUpdatesExternalEmail, CanAddCustomerOrderUpdatesExternalEmail);

    /// <summary>
    /// Gets the row to remove as its command parameter.
    /// </summary>
    public DelegateCommand RemoveCustomerOrderUpdatesExternalEmailCommand =>
        GetCommand<CustomerOrderUpdatesExternalEmailRowModel>(() => RemoveCustomerOrderUpdatesExternalEmailCommand, RemoveCustomerOrderUpdatesExternalEmail);

    #endregion

    #region Properties

    public WarehouseEditViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<WarehouseEditViewModel>(value);
    }

    /// <summary>
    /// Lazily creates and stores the settings on the Model, so that reads, edits and the rebuild
    /// all use the same object; the first access on a model with no settings assigns an empty one.
    /// </summary>
    private CustomerOrderUpdatesSettingsDto CustomerOrderUpdates => Model.CustomerOrderUpdatesSettings ??= new CustomerOrderUpdatesSettingsDto();

    public CustomerOrderUpdatesSettingsDto CustomerOrderUpdatesSettings => CustomerOrderUpdates;

    /// <summary>
    /// These pass-through properties read the model on every access and raise no change
    /// notification of their own.
    /// </summary>
    public bool OverrideCustomerOrderUpdatesSettings => Model.OverrideCustomerOrderUpdatesSettings;

    public bool CustomerOrderUpdatesEnabled => CustomerOrderUpdates.Enabled;

    public TimeSpan CustomerOrderUpdatesSendTime => CustomerOrderUpdates.SendTime;

    public bool CustomerOrderUpdatesChangedOrdersOnly => CustomerOrderUpdates.ChangedOrdersOnly;

    public bool CustomerOrderUpdatesExcludeChangesByOrderCreator => CustomerOrderUpdates.ExcludeChangesByOrderCreator;

    public bool CustomerOrderUpdatesExcludeChangesByAssignedSalesRep => CustomerOrderUpdates.ExcludeChangesByAssignedSalesRep;

    public bool CustomerOrderUpdatesEnableDailySummary => CustomerOrderUpdates.EnableDailySummary;

    public bool CustomerOrderUpdatesEnableInstantNotifications => CustomerOrderUpdates.EnableInstantNotifications;

    public long? CustomerOrderUpdatesEmailTemplateId => CustomerOrderUpdates.EmailTemplateId;

    public EmailTemplateDto CustomerOrderUpdatesEmailTemplate
    {
        get => _customerOrderUpdatesEmailTemplate;
        // The change is raised by hand here because the setter assigns the field directly.
        set { _customerOrderUpdatesEmailTemplate = value; RaisePropertyChanged(() => CustomerOrderUpdatesEmailTemplate); }
    }

    public ObservableRangeCollection<EmailTemplateDto> CustomerOrderUpdatesEmailTemplates
    {
        get => _customerOrderUpdatesEmailTemplates;
        // Assigning this raises nothing; the search method raises the change itself after
        // replacing the collection.
        set => _customerOrderUpdatesEmailTemplates = value;
    } 

    public CustomerOrderUpdatesFrequency CustomerOrderUpdatesAssignedSalesRepFrequency
    {
        get => _customerOrderUpdatesAssignedSalesRepFrequency;
    }

    public CustomerOrderUpdatesFrequency CustomerOrderUpdatesSaleOrderCreatedByFrequency
    {
        get => _customerOrderUpdatesSaleOrderCreatedByFrequency;
    }

    public ObservableCollection<CustomerOrderUpdatesRecipientRowModel> CustomerOrderUpdatesInternalUsers
    {
        get => _customerOrderUpdatesInternalUsers;
        set => _customerOrderUpdatesInternalUsers = value;
    }

    public ObservableCollection<CustomerOrderUpdatesExternalEmailRowModel> CustomerOrderUpdatesExternalEmails
    {
        get => _customerOrderUpdatesExternalEmails;
        set => _customerOrderUpdatesExternalEmails = value;
    }

    [EmailRule]
    public string NewCustomerOrderUpdatesExternalEmail
    {
        get => _newCustomerOrderUpdatesExternalEmail;
        set => SetProperty(() => NewCustomerOrderUpdatesExternalEmail, ref _newCustomerOrderUpdatesExternalEmail, value);
    }

    public string NewCustomerOrderUpdatesExternalEmailError
    {
        get
        {
            // Whitespace-only or empty text gives no error, so an empty box shows no message; for
            // example "  " becomes "" and returns null.
            string value = _newCustomerOrderUpdatesExternalEmail?.Trim();
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            // Uses the same EmailRule check as the add command, so the message and the command's
            // enabled state agree.
            return !IsValidEmail(value) ? ResourceFiles.v_invalidEmail : null;
        }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Valid only while the base class reports neither errors nor unhandled errors.
    /// </summary>
    public bool IsValid() => !HasErrors && !HasUnhandledErrors;

    #endregion

    #region Protected methods

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // Skip 0 with Take int.MaxValue fetches every user in one call, so each user gets a row.
        var internalUsers = await _userService.Search(new UserFilter { Skip = 0, Take = int.MaxValue });

        // Only the first AssignedSalesRep recipient is read; duplicates are ignored, and a missing
        // entry shows as Off.
        var assignedSalesRepRecipient = CustomerOrderUpdates.Recipients.FirstOrDefault(r =>
            r.RecipientType == CustomerOrderUpdatesRecipientType.AssignedSalesRepresentative);
        _customerOrderUpdatesAssignedSalesRepFrequency = assignedSalesRepRecipient?.Frequency ?? CustomerOrderUpdatesFrequency.Off;

        var saleOrderCreatedByRecipient = CustomerOrderUpdates.Recipients.FirstOrDefault(r =>
            r.RecipientType == CustomerOrderUpdatesRecipientType.SaleOrderCreatedBy);
        _customerOrderUpdatesSaleOrderCreatedByFrequency = saleOrderCreatedByRecipient?.Frequency ?? CustomerOrderUpdatesFrequency.Off;

        // One row per user, matched to a UserSelectList recipient by UserId; users without a
        // matching recipient get Off. UserId uses Id!.Value, so a user with a null Id would throw
        // here.
        List<CustomerOrderUpdatesRecipientRowModel> internalRows = internalUsers.Select(user =>
        {
            var recipient = CustomerOrderUpdates.Recipients.FirstOrDefault(r =>
                r.RecipientType == CustomerOrderUpdatesRecipientType.UserSelectList && r.UserId == user.Id);
            return new CustomerOrderUpdatesRecipientRowModel
            {
                UserId = user.Id!.Value,
                UserName = user.UserName,
                UserEmail = user.Email,
                Frequency = recipient?.Frequency ?? CustomerOrderUpdatesFrequency.Off
            };
        }).ToList();
        // Rows are wrapped in observable collections so that the view sees items being added and
        // removed.
        CustomerOrderUpdatesInternalUsers = new ObservableCollection<CustomerOrderUpdatesRecipientRowModel>(internalRows);

        // Each ExternalEmail recipient becomes a row in stored order, keeping its frequency,
        // including Off if one was stored.
        List<CustomerOrderUpdatesExternalEmailRowModel> externalRows = CustomerOrderUpdates.Recipients
            .Where(r => r.RecipientType == CustomerOrderUpdatesRecipientType.ExternalEmail)
            .Select(r => new CustomerOrderUpdatesExternalEmailRowModel
            {
                Email = r.Email,
                Frequency = r.Frequency
            }).ToList();
        CustomerOrderUpdatesExternalEmails = new ObservableCollection<CustomerOrderUpdatesExternalEmailRowModel>(externalRows);

        // A stored template Id is loaded directly; without one, the default template for this
        // business object type and external-recipient action is shown.
        if (CustomerOrderUpdatesEmailTemplateId.HasValue)
        {
            CustomerOrderUpdatesEmailTemplate = await _emailTemplateService.Get(CustomerOrderUpdatesEmailTemplateId.Value);
        }
        else
        {
            CustomerOrderUpdatesEmailTemplate = await _emailTemplateService.LoadDefaultTemplate(BusinessObjectType.WarehouseCustomerOrderUpdates, EmailTemplateActionType.NotifyExternalRecipient, false);
        }

        return true;
    }

    /// <summary>
    /// Forwards to the parent so that its commands re-evaluate as well; ParentViewModel must be set
    /// and still alive when this runs.
    /// </summary>
    public override void RaiseCanExecuteChanged()
    {
        base.RaiseCanExecuteChanged();
        ParentViewModel.RaiseCanExecuteChanged();
    }

    #endregion

    #region Private methods

    #region Commands methods

    private async Task<bool> SearchCustomerOrderUpdatesEmailTemplatesByNameAsync(SearchFilterModel filter)
    {
        // The text from the search box becomes a name filter, limited to this business object type
        // and to User templates.
        EmailTemplateFilter searchFilter = filter.GetNameFilter().GetFilter<EmailTemplateFilter>();
        searchFilter.OrderTypes = [BusinessObjectType.WarehouseCustomerOrderUpdates];
        searchFilter.Type = EmailTemplateType.User;

        var foundEmailTemplates = await _emailTemplateService.Search(searchFilter);
        // Skip 0 means a new search, so the list is replaced and the change is raised; later pages
        // extend the existing collection.
        if (filter.Skip == 0)
        {
            CustomerOrderUpdatesEmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(foundEmailTemplates);
            RaisePropertyChanged(() => CustomerOrderUpdatesEmailTemplates);
        }
        else
        {
            CustomerOrderUpdatesEmailTemplates.AddRange(foundEmailTemplates);
        }

        return foundEmailTemplates.Count > 0;
    }

    private void EditCustomerOrderUpdatesEmailTemplate()
    {
        // An existing template passes its Id; nameof(...Id) is "Id", so both branches write the
        // same key.
        if (CustomerOrderUpdatesEmailTemplate?.Id.HasValue == true)
        {
            ViewParams[nameof(CustomerOrderUpdatesEmailTemplate.Id)] = CustomerOrderUpdatesEmailTemplate.Id;
        }
        else
        {
            // With no Id, InputModel carries the business object type so that the dialog can start
            // a new template of that kind.
            ViewParams["Id"] = null;
            ViewParams["InputModel"] = BusinessObjectType.WarehouseCustomerOrderUpdates;
        }

        var result = _navigationExplorer.ShowEmailTemplateEditDialog();
        // The selection changes only when the dialog returns an EmailTemplateDto; otherwise the
        // current template stays.
        if (result.HasOutputResult<EmailTemplateDto>())
        {
            CustomerOrderUpdatesEmailTemplate = result.GetOutputResult<EmailTemplateDto>();
        }
    }

    /// <summary>
    /// Attached to external e-mail rows when they are added, so that any property change on a row,
    /// such as its frequency, rebuilds the recipients.
    /// </summary>
    private void OnCustomerOrderUpdatesRecipientRowChanged(object sender, PropertyChangedEventArgs e)
    {
        RebuildCustomerOrderUpdatesRecipients();
    }

    /// <summary>
    /// Rebuilds the full recipient list from scratch and replaces the stored list, so any entry
    /// with frequency Off is dropped. For example, sales rep Daily, creator Off, one user Instant
    /// and two e-mails of which one is Off gives three recipients.
    /// </summary>
    private void RebuildCustomerOrderUpdatesRecipients()
    {
        // The order of the result is sales rep, then creator, then users in row order, then
        // e-mails in row order.
        var recipients = new List<CustomerOrderUpdatesRecipientDto>();

        if (CustomerOrderUpdatesAssignedSalesRepFrequency != CustomerOrderUpdatesFrequency.Off)
        {
            recipients.Add(new CustomerOrderUpdatesRecipientDto
            {
                RecipientType = CustomerOrderUpdatesRecipientType.AssignedSalesRepresentative,
                Frequency = CustomerOrderUpdatesAssignedSalesRepFrequency
            });
        }

        if (CustomerOrderUpdatesSaleOrderCreatedByFrequency != CustomerOrderUpdatesFrequency.Off)
        {
            recipients.Add(new CustomerOrderUpdatesRecipientDto
            {
                RecipientType = CustomerOrderUpdatesRecipientType.SaleOrderCreatedBy,
                Frequency = CustomerOrderUpdatesSaleOrderCreatedByFrequency
            });
        }

        // The null checks let a rebuild run before InitializeInternal has created the row
        // collections.
        if (CustomerOrderUpdatesInternalUsers != null)
        {
            recipients.AddRange(CustomerOrderUpdatesInternalUsers
                .Where(row => row.Frequency != CustomerOrderUpdatesFrequency.Off)
                .Select(row => new CustomerOrderUpdatesRecipientDto
                {
                    RecipientType = CustomerOrderUpdatesRecipientType.UserSelectList,
                    Frequency = row.Frequency,
                    UserId = row.UserId
                }));
        }

        if (CustomerOrderUpdatesExternalEmails != null)
        {
            recipients.AddRange(CustomerOrderUpdatesExternalEmails
                .Where(row => row.Frequency != CustomerOrderUpdatesFrequency.Off)
                .Select(row => new CustomerOrderUpdatesRecipientDto
                {
                    RecipientType = CustomerOrderUpdatesRecipientType.ExternalEmail,
                    Frequency = row.Frequency,
                    Email = row.Email
                }));
        }

        // Replaces the list object on the settings rather than editing it in place.
        CustomerOrderUpdates.Recipients = recipients;
    }

    private void AddCustomerOrderUpdatesExternalEmail()
    {
        string email = NewCustomerOrderUpdatesExternalEmail?.Trim();
        if (string.IsNullOrWhiteSpace(email))
        {
            return;
        }

        if (!CustomerOrderUpdatesExternalEmails.Any(x => string.Equals(x.Email, email, StringComparison.OrdinalIgnoreCase)))
        {
            // New addresses default to Instant so they count as recipients at once; an Off
            // frequency would be dropped by the rebuild.
            var newRow = new CustomerOrderUpdatesExternalEmailRowModel
            {
                Email = email,
                Frequency = CustomerOrderUpdatesFrequency.Instant
            };
            // Subscribes through the row's weak event list so that later frequency edits on this
            // row trigger a rebuild.
            newRow.WeakPropertyChanged.Add(OnCustomerOrderUpdatesRecipientRowChanged);

            CustomerOrderUpdatesExternalEmails.Add(newRow);
            // Rebuilds straight away so that the new Instant recipient reaches the settings
            // without waiting for a row change.
            RebuildCustomerOrderUpdatesRecipients();
        }

        // Cleared in both cases, for a new address and for a duplicate; because the setter goes
        // through SetProperty, the change is raised.
        NewCustomerOrderUpdatesExternalEmail = string.Empty;
    }

    private bool CanAddCustomerOrderUpdatesExternalEmail()
    {
        string email = NewCustomerOrderUpdatesExternalEmail?.Trim();
        if (string.IsNullOrWhiteSpace(email))
        {
            return false;
        }

        return IsValidEmail(email) && !CustomerOrderUpdatesExternalEmails.Any(x => string.Equals(x.Email, email, StringComparison.OrdinalIgnoreCase));
    }

    private bool IsValidEmail(string value)
    {
        // Runs the EmailRule attribute directly with a null first argument and treats only
        // ValidationResult.Successful as valid.
        return new EmailRuleAttribute().Validate(null, value) == ValidationResult.Successful;
    }

    private void RemoveCustomerOrderUpdatesExternalEmail(CustomerOrderUpdatesExternalEmailRowModel row)
    {
        // A null parameter is ignored, and nothing is unsubscribed or rebuilt.
        if (row == null) return;
        // Unsubscribed before removal so that the removed row can no longer trigger rebuilds.
        row.WeakPropertyChanged.Remove(OnCustomerOrderUpdatesRecipientRowChanged);
        CustomerOrderUpdatesExternalEmails.Remove(row);
        // The rebuild drops the removed address from the stored recipients.
        RebuildCustomerOrderUpdatesRecipients();
    }

    #endregion

    #endregion
}
