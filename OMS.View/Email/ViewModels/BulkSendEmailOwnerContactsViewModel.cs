/*
 * Holds one owner row of a bulk email send: the chosen customer or vendor, the contact cards
 * loaded for it, the To, CC and BCC picks and the chosen template. Choosing an owner runs
 * InitContactCards, which fetches cards by ObjectType and fills Contacts and the recipient
 * collections. The collection setters then rebuild the joined address strings that the validation
 * rules check. Address, template and selection changes are reported to a parent held through a
 * weak reference. ValidateOwner reads the parent's other rows so that two rows cannot share one
 * owner.
 */
using System;
using System.Collections.Generic;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer.ContactCards;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Filter.Customer;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Extensions;
using OMS.View.Core.Models;
using OMS.View.Email.Models;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Validation;

namespace OMS.View.Email.ViewModels;

public class BulkSendEmailOwnerContactsViewModel : ValidationViewModel, ISelectableItemViewModel
{
    private readonly EmailTemplateService _emailTemplateService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly INavigationExplorer _navigationExplorer;
    private readonly CustomerService _customerService;
    private readonly VendorService _vendorService;
    /// <summary>
    /// Shared parameter bag; ShowCreateContactDialog writes the new contact model under
    /// "InputParameter" before it opens the dialog.
    /// </summary>
    private readonly ViewParams _viewParams;
    private readonly CompanySettingsProvider _companySettingsProvider;

    /// <summary>
    /// Joined forms of the three Selected collections below; validation and RaiseCanExecuteChanged
    /// work from these strings.
    /// </summary>
    private string _contactCardTo;
    private string _contactCardCc;
    private string _contactCardBcc;
    private ObservableCollection<MultiRecipientEmailContactModel> _contacts;
    private ObservableCollection<MultiRecipientEmailContactModel> _selectedContactCardTo;
    private ObservableCollection<MultiRecipientEmailContactModel> _selectedContactCardCc;
    private ObservableCollection<MultiRecipientEmailContactModel> _selectedContactCardBcc;
    private ObservableCollection<BulkSendEmailShortOrderModel> _orders;
    private ObservableRangeCollection<EmailTemplateDto> _emailTemplates;
    private EmailTemplateDto _selectedEmailTemplate;
    /// <summary>
    /// Kept weakly so the row does not hold its parent alive. ParentViewModel reads Target and
    /// gives null before the setter has run.
    /// </summary>
    private WeakReferenceEx<IBulkSendEmailViewModel> _parentViewModel;
    private bool _selected;
    private NameDto _selectedOwner;
    private ObservableRangeCollection<NameDto> _owners;

    public BulkSendEmailOwnerContactsViewModel(IValidationManager validationManager, NavigationManager navigationManager,
        Messenger messenger, EmailTemplateService emailTemplateService, ViewParams viewParams,
        ITransactionNavigationHelper transactionNavigationHelper, INavigationExplorer navigationExplorer,
        CustomerService customerService, VendorService vendorService, CompanySettingsProvider companySettingsProvider) :
        base(validationManager, navigationManager, messenger, viewParams)
    {
        _emailTemplateService = emailTemplateService;
        _viewParams = viewParams;
        _transactionNavigationHelper = transactionNavigationHelper;
        _navigationExplorer = navigationExplorer;
        _customerService = customerService;
        _vendorService = vendorService;
        _companySettingsProvider = companySettingsProvider;
    }



    /// <summary>
    /// The handler returns true when the page it loaded held any templates.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchEmailTemplatesByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() =>
            SearchEmailTemplatesByNameCommand, SearchEmailTemplatesByName);

    /// <summary>
    /// Yields false without searching while CanEditOwners is off or when ObjectType has no owner
    /// search.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchOwnersByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchOwnersByNameCommand,
            SearchOwnersByName);

    public DelegateCommand OpenLinkedDocumentCommand =>
        GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);

    public DelegateCommand OpenEmailTemplateCommand =>
        GetCommand(() => OpenEmailTemplateCommand, OpenEmailTemplate);

    public SimpleAsyncDelegateCommand AddNewOwnerContactCardCommand =>
        GetAsyncCommand(() => AddNewOwnerContactCardCommand, AddNewOwnerContactCard);

    /// <summary>
    /// Passed as a filter to the template search; null is forwarded as it is.
    /// </summary>
    public EmailTemplateActionType? EmailTemplateActionType { get; set; }

    /// <summary>
    /// Decides which contact filter InitContactCards uses, which create dialog opens and which
    /// service GetContact reads. Types not handled in those switches throw NotImplementedException.
    /// </summary>
    public BusinessObjectType ObjectType { get; set; }

    public bool CanEditOwners { get; set; }

    public IBulkSendEmailViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<IBulkSendEmailViewModel>(value);
    }

    public bool Selected
    {
        get => _selected;
        set
        {
            // SetProperty is true only on a real change, so the parent hears SelectionChanged just
            // once per change.
            if (SetProperty(() => Selected, ref _selected, value))
            {
                ParentViewModel?.SelectionChanged();
            }
        }
    }

    /// <summary>
    /// OwnerId and OwnerName have no setters, so the SelectedOwner setter raises their change
    /// notices.
    /// </summary>
    public long? OwnerId => SelectedOwner?.Id;

    public string OwnerName => SelectedOwner?.Name;

    [ActionRule(Action = "ValidateOwner", ErrorMessageProperty = nameof(OwnerErrorMessage), ValidateNullValue = true)]
    public NameDto SelectedOwner
    {
        get => _selectedOwner;
        set
        {
            if (SetProperty(() => SelectedOwner, ref _selectedOwner, value))
            {
                RaisePropertyChanged(() => OwnerId);
                RaisePropertyChanged(() => OwnerName);

                // Clearing the owner also unticks the row; this goes through the Selected setter,
                // so the parent is told.
                if (value == null)
                {
                    Selected = false;
                }

                // Forget discards the task, so the setter returns before the contacts load. An
                // exception from the load does not reach the code that set the owner.
                SelectedOwnerChanged().Forget();
            }
        }
    }

    /// <summary>
    /// Read from the parent, so it is null while no parent is attached.
    /// </summary>
    public string OwnerErrorMessage => ParentViewModel?.OwnerErrorMessage;

    public ObservableRangeCollection<NameDto> Owners
    {
        get => _owners;
        set => SetProperty(() => Owners, ref _owners, value);
    }

    public ObservableCollection<MultiRecipientEmailContactModel> Contacts
    {
        get => _contacts;
        set => SetProperty(() => Contacts, ref _contacts, value);
    }

    public ObservableCollection<MultiRecipientEmailContactModel> SelectedContactCardTo
    {
        get => _selectedContactCardTo;
        set
        {
            if (SetProperty(() => SelectedContactCardTo, ref _selectedContactCardTo, value))
            {
                // The picked contacts fill the address field that the checks and the send read.
                ContactCardTo = string.Join("; ", value?.Select(x => x.Email) ?? []);
                ParentViewModel?.RaiseCanExecuteChanged();
            }
        }
    }

    public ObservableCollection<MultiRecipientEmailContactModel> SelectedContactCardCC
    {
        get => _selectedContactCardCc;
        set
        {
            if (SetProperty(() => SelectedContactCardCC, ref _selectedContactCardCc, value))
            {
                ContactCardCC = string.Join("; ", value?.Select(x => x.Email) ?? []);
            }
        }
    }

    public ObservableCollection<MultiRecipientEmailContactModel> SelectedContactCardBCC
    {
        get => _selectedContactCardBcc;
        set
        {
            if (SetProperty(() => SelectedContactCardBCC, ref _selectedContactCardBcc, value))
            {
                ContactCardBCC = string.Join("; ", value?.Select(x => x.Email) ?? []);
            }
        }
    }

    /// <summary>
    /// ValidateNullValue keeps the rule running on a null or empty To, which IsContactsValid
    /// rejects while an owner is chosen.
    /// </summary>
    [ActionRule(Action = "IsContactsValid", ErrorMessageCode = nameof(Resources.Dictionary.v_invalidEmails),
        ValidateNullValue = true)]
    public string ContactCardTo
    {
        get => _contactCardTo;
        set
        {
            if (SetProperty(() => ContactCardTo, ref _contactCardTo, value))
            {
                ParentViewModel?.RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>
    /// CC and BCC get only the general email list rule; an empty value is not treated as an error
    /// here.
    /// </summary>
    [EmailListRule]
    public string ContactCardCC
    {
        get => _contactCardCc;
        set
        {
            if (SetProperty(() => ContactCardCC, ref _contactCardCc, value))
            {
                ParentViewModel?.RaiseCanExecuteChanged();
            }
        }
    }

    [EmailListRule]
    public string ContactCardBCC
    {
        get => _contactCardBcc;
        set
        {
            if (SetProperty(() => ContactCardBCC, ref _contactCardBcc, value))
            {
                ParentViewModel?.RaiseCanExecuteChanged();
            }
        }
    }

    public ObservableRangeCollection<EmailTemplateDto> EmailTemplates
    {
        get => _emailTemplates;
        set => SetProperty(() => EmailTemplates, ref _emailTemplates, value);
    }

    public EmailTemplateDto SelectedEmailTemplate
    {
        get => _selectedEmailTemplate;
        set
        {
            if (SetProperty(() => SelectedEmailTemplate, ref _selectedEmailTemplate, value))
            {
                ParentViewModel?.RaiseCanExecuteChanged();
            }
        }
    }

    public ObservableCollection<BulkSendEmailShortOrderModel> Orders
    {
        get => _orders;
        set => SetProperty(() => Orders, ref _orders, value);
    }

    /// <summary>
    /// Leaves a "{0} " placeholder in front of the type's display name, for a later string format
    /// to fill.
    /// </summary>
    public string OrdersTitle => "{0} " + AttributeHelper.GetName(ObjectType);

    public bool ShowWarning
    {
        // True only with two or more orders and at least one flagged invalid; a single invalid
        // order shows no warning.
        get => Orders.Count > 1 && Orders.Any(x => x.OrderIsInvalid);
    }

    public bool HideEmailTemplate { get; set; }

    public bool HideAddContactButton { get; set; }

    /// <summary>
    /// Loads the owner's contact cards for the current ObjectType and fills Contacts and the
    /// default recipients.
    /// </summary>
    public async Task InitContactCards()
    {
        // The pattern needs both an owner and an Id. Without them every list is emptied, and the
        // setters then clear the joined address strings too.
        if (SelectedOwner is not { Id: not null })
        {
            Contacts = [];
            SelectedContactCardTo = [];
            SelectedContactCardCC = [];
            SelectedContactCardBCC = [];
            return;
        }

        List<MultiRecipientEmailContactModel> contacts = [];
        List<MultiRecipientEmailContactModel> contactCC;

        // When the parent asks for no loading, the switch is skipped. For non-invoice types
        // Contacts and To then become empty lists, while for Invoice nothing is reassigned.
        if (!ParentViewModel.DoNotLoadContactCards)
        {
            switch (ObjectType)
            {
                // Invoice rows split recipients: the first card goes to To and the rest go to CC.
                // The company's auto CC addresses are added to CC, and the auto BCC addresses
                // replace BCC.
                case BusinessObjectType.Invoice:
                    var invoiceContacts = await _customerService.SearchShortContactCards(new CustomerContactCardFilter
                    {
                        CustomerId = SelectedOwner.Id.Value,
                        Invoice = true,
                    });

                    // Keeps cards that have an address and belong to this very customer.
                    // DistinctBy keeps the first card for each exact email string, so different
                    // letter case survives as separate entries.
                    var currentContactsList = invoiceContacts
                        .Where(x =>
                            !string.IsNullOrWhiteSpace(x.Email) && x.CustomerId == SelectedOwner.Id.Value)
                        .DistinctBy(x => x.Email)
                        .Select(MapContact)
                        .ToList();

                    // For example, cards a, b and c give firstContact a and leave b and c. With no
                    // cards, firstContact is null and Remove finds nothing.
                    var firstContact = currentContactsList.FirstOrDefault();
                    currentContactsList.Remove(firstContact);

                    // The auto CC entries are added to contactCC. Contacts is later built only
                    // from firstContact and currentContactsList, so the auto addresses appear in
                    // CC but not in the pick list.
                    contactCC = currentContactsList.DeepClone();

                    var settings = await _companySettingsProvider.Get();
                    var invoiceAutoCcEmail = settings.InvoiceAutoCcEmail;
                    var invoiceAutoBccEmail = settings.InvoiceAutoBccEmail;

                    if (!string.IsNullOrEmpty(invoiceAutoCcEmail))
                    {
                        // Empty pieces between adjacent separators are dropped. Each entry gets
                        // the owner's id even though it is not a contact card.
                        foreach (var email in invoiceAutoCcEmail.Split(GlobalConstants.EmailSeparators, StringSplitOptions.RemoveEmptyEntries))
                        {
                            contactCC.Add(new MultiRecipientEmailContactModel
                            {
                                OwnerId = SelectedOwner.Id.Value,
                                Email = email
                            });
                        }
                    }

                    // With no auto BCC setting, the BCC selection is not reassigned and keeps its
                    // earlier value.
                    if (!string.IsNullOrEmpty(invoiceAutoBccEmail))
                    {
                        var invoiceBcc = invoiceAutoBccEmail.Split(GlobalConstants.EmailSeparators, StringSplitOptions.RemoveEmptyEntries);
                        List<MultiRecipientEmailContactModel> invoiceBccList = new();
                        foreach (var email in invoiceBcc)
                        {
                            invoiceBccList.Add(new MultiRecipientEmailContactModel
                            {
                                OwnerId = SelectedOwner.Id.Value,
                                Email = email
                            });
                        }

                        SelectedContactCardBCC = new ObservableCollection<MultiRecipientEmailContactModel>(invoiceBccList);
                    }


                    // CC is always reassigned, even when it is empty.
                    SelectedContactCardCC = new ObservableCollection<MultiRecipientEmailContactModel>(contactCC);
                    Contacts = new ObservableCollection<MultiRecipientEmailContactModel>();
                    // With no invoice cards, To is not reassigned here and keeps its earlier
                    // value; Contacts still starts empty.
                    if (firstContact != null)
                    {
                        SelectedContactCardTo = new ObservableCollection<MultiRecipientEmailContactModel>{firstContact};
                        Contacts.Add(firstContact);
                    }

                    Contacts.AddRange(currentContactsList);
                    break;
                case BusinessObjectType.SaleOrder:
                case BusinessObjectType.ProductOrConsumableReturn:
                case BusinessObjectType.RepairOrder:
                case BusinessObjectType.OperationOrder:
                case BusinessObjectType.InventoryOffer:
                    // These documents search cards with the invoice, sale order and ship order
                    // flags set. Unlike the invoice case, any card with a customer id is kept.
                    var salesOrderContacts = await _customerService.SearchShortContactCards(new CustomerContactCardFilter
                    {
                        CustomerId = SelectedOwner.Id.Value,
                        Invoice = true,
                        SaleOrder = true,
                        ShipOrder = true,
                    });

                    contacts = salesOrderContacts
                        .Where(x => !string.IsNullOrWhiteSpace(x.Email) && x.CustomerId != null)
                        .DistinctBy(x => x.Email)
                        .Select(MapContact)
                        .ToList();
                    break;
                case BusinessObjectType.CustomerPaymentLink:
                    // Payment links use only the payment-link flag, with the same address and
                    // customer-id filter.
                    var paymentLinks = await _customerService.SearchShortContactCards(new CustomerContactCardFilter
                    {
                        CustomerId = SelectedOwner.Id.Value,
                        PaymentLinks = true,
                    });

                    contacts = paymentLinks
                        .Where(x => !string.IsNullOrWhiteSpace(x.Email) && x.CustomerId != null)
                        .DistinctBy(x => x.Email)
                        .Select(MapContact)
                        .ToList();
                    break;
                case BusinessObjectType.CustomerStatement:
                    // Statements search by the statement flag alone.
                    var statementContacts = await _customerService.SearchShortContactCards(new CustomerContactCardFilter
                    {
                        CustomerId = SelectedOwner.Id.Value,
                        Statements = true
                    });

                    contacts = statementContacts
                        .Where(x => !string.IsNullOrWhiteSpace(x.Email) && x.CustomerId != null)
                        .DistinctBy(x => x.Email)
                        .Select(MapContact)
                        .ToList();
                    break;
                case BusinessObjectType.InviteCustomer:
                    // A marketplace invitation goes to the customer's contacts that have an address.
                    var inviteContacts = await _customerService.SearchShortContactCards(new CustomerContactCardFilter
                    {
                        CustomerId = SelectedOwner.Id.Value
                    });

                    contacts = inviteContacts
                        .Where(x => !string.IsNullOrWhiteSpace(x.Email) && x.CustomerId != null)
                        .DistinctBy(x => x.Email)
                        .Select(MapContact)
                        .ToList();
                    break;
                case BusinessObjectType.PurchaseOrder:
                    // The vendor search takes a list of owners; here it holds only the selected
                    // one, and cards are kept by OwnerId.
                    var purchaseOrderContacts = await _vendorService.SearchShortContactCards(new VendorContactCardFilterModel
                    {
                        PurchaseOrder = true,
                        VendorIds = [SelectedOwner.Id.Value]
                    });

                    contacts = purchaseOrderContacts
                        .Where(x => !string.IsNullOrWhiteSpace(x.Email) && x.OwnerId != null)
                        .DistinctBy(x => x.Email)
                        .Select(MapContact)
                        .ToList();
                    break;
                case BusinessObjectType.Quote:
                case BusinessObjectType.RepairQuote:
                    // Quotes use the ship order flag and, like invoices, keep only cards whose
                    // customer is the selected owner.
                    var quoteContacts = await _customerService.SearchShortContactCards(new CustomerContactCardFilter
                    {
                        CustomerId = SelectedOwner.Id.Value,
                        ShipOrder = true,
                    });

                    contacts = quoteContacts
                        .Where(x =>
                            !string.IsNullOrWhiteSpace(x.Email) && x.CustomerId == SelectedOwner.Id.Value)
                        .DistinctBy(x => x.Email)
                        .Select(MapContact)
                        .ToList();
                    break;
                default:
                    // Reached by any other type. Through SelectedOwnerChanged, the exception lands
                    // in the task that the owner setter discards.
                    throw new NotImplementedException();
            }
        }

        // Outside invoices every loaded card is both listed and picked as a To recipient, while CC
        // and BCC are left as they were.
        if (ObjectType != BusinessObjectType.Invoice)
        {
            Contacts = new ObservableCollection<MultiRecipientEmailContactModel>(contacts);
            SelectedContactCardTo = new ObservableCollection<MultiRecipientEmailContactModel>(contacts);
        }
    }

    /// <summary>
    /// Changes the flag and notifies the view without the setter, so the parent's SelectionChanged
    /// is not called.
    /// </summary>
    public void SelectInternal(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }



    /// <summary>
    /// Pages owner choices into Owners. Only statement and repair order rows search customers;
    /// other types leave owners null and return false.
    /// </summary>
    private async Task<bool> SearchOwnersByName(SearchFilterModel filter)
    {
        if (!CanEditOwners)
        {
            return false;
        }

        IList<NameDto> owners = null;
        switch (ObjectType)
        {
            case BusinessObjectType.CustomerStatement:
            case BusinessObjectType.RepairOrder:
                var customers = await _customerService.Search(new CustomerFilter
                {
                    Name = filter.Search,
                    Take = filter.Take,
                    Skip = filter.Skip,
                    Query = filter.Query,
                    OrderBy = filter.OrderBy,
                    OrderDirection = filter.OrderDirection,
                    ActiveState = ActiveState.No,
                });

                // Customers are reduced to id and name pairs, which is the shape SelectedOwner
                // holds.
                owners = customers
                    .Select(x => new NameDto { Id = x.Id, Name = x.CustomerName })
                    .ToList();
                break;
        }

        if (owners == null)
        {
            return false;
        }

        // Skip 0 marks a new search and replaces the list, while later pages are appended. The
        // return value tells whether the page held any owners.
        if (filter.Skip == 0)
        {
            Owners = new ObservableRangeCollection<NameDto>(owners);
        }
        else
        {
            Owners.AddRange(owners);
        }

        return owners.Any();
    }

    /// <summary>
    /// The contacts are loaded first, so the parent's ItemChanged sees the new owner's recipients.
    /// </summary>
    protected async Task SelectedOwnerChanged()
    {
        await InitContactCards();

        if (ParentViewModel != null)
        {
            await ParentViewModel.ItemChanged();
        }
    }


    private async Task<bool> SearchEmailTemplatesByName(SearchFilterModel model)
    {
        // Each row type searches templates under its own ObjectType (invoice templates under Invoice, where the
        // template editor saves them).
        BusinessObjectType objectType = ObjectType;

        var emailTemplates =
            await _emailTemplateService.Search(model, objectType, EmailTemplateActionType, EmailTemplateType.Email);

        // Same paging rule as owners: the first page replaces the list and later pages append.
        if (model.Skip == 0)
        {
            EmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(emailTemplates);
        }
        else
        {
            EmailTemplates.AddRange(emailTemplates);
        }

        return emailTemplates.Any();
    }

    private void OpenLinkedDocument(INameModel model)
    {
        // A link without an Id opens nothing.
        if (model?.Id == null)
        {
            return;
        }

        _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
    }

    private void OpenEmailTemplate()
    {
        // Opens the chosen template by its Id as an email template document.
        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.EmailTemplate, SelectedEmailTemplate.Id);
    }

    /// <summary>
    /// Lets the user create a contact card for the owner and adds it as a To recipient. The parent
    /// shows a busy state for the whole call, and finally clears it even when the dialog or the
    /// load throws.
    /// </summary>
    private async Task AddNewOwnerContactCard()
    {
        if (SelectedOwner == null || !SelectedOwner.Id.HasValue)
        {
            return;
        }

        ParentViewModel.Wait(true);
        try
        {
            long contactCardId = ShowCreateContactDialog(SelectedOwner.Id.Value);

            // A zero result means the dialog returned no new card id, so nothing is loaded.
            if (contactCardId != 0)
            {
                var newContactCard = await GetContact(contactCardId);

                if (newContactCard != null && !string.IsNullOrEmpty(newContactCard.Email) &&
                    !Contacts.Any(x => x.Email.Equals(newContactCard.Email, StringComparison.OrdinalIgnoreCase)))
                {
                    Contacts.Add(newContactCard);
                    // Adding to the collection bypasses the SelectedContactCardTo setter, so the
                    // joined To string is rebuilt by hand on the next line.
                    SelectedContactCardTo.Add(newContactCard);
                    ContactCardTo = string.Join("; ", SelectedContactCardTo.Select(x => x.Email));
                }
            }
        }
        finally
        {
            ParentViewModel.Wait(false);
        }
    }

    /// <summary>
    /// Opens the customer or vendor create dialog with SaveImmediately set and returns the id the
    /// dialog reports. Types not listed throw NotImplementedException.
    /// </summary>
    private long ShowCreateContactDialog(long ownerId)
    {
        DialogResult createDialog;
        switch (ObjectType)
        {
            case BusinessObjectType.Quote:
            case BusinessObjectType.Invoice:
            case BusinessObjectType.OperationOrder:
            case BusinessObjectType.SaleOrder:
            case BusinessObjectType.ProductOrConsumableReturn:
            case BusinessObjectType.CustomerPaymentLink:
            case BusinessObjectType.CustomerStatement:
            case BusinessObjectType.RepairQuote:
            case BusinessObjectType.InviteCustomer:
                var customerContactCard = new CustomerCreateContactCardModel
                {
                    CustomerId = ownerId,
                    SaveImmediately = true
                };

                _viewParams["InputParameter"] = customerContactCard;
                createDialog = _navigationExplorer.ShowEditContactDialog();
                break;
            case BusinessObjectType.PurchaseOrder:
                var vendorContactCard = new VendorCreateContactCardModel
                {
                    VendorId = ownerId,
                    SaveImmediately = true
                };

                ViewParams["InputParameter"] = vendorContactCard;
                createDialog = _navigationExplorer.ShowVendorContactCardEditDialog();
                break;
            default:
                throw new NotImplementedException();
        }

        return createDialog.GetOutputResult<long>();
    }

    /// <summary>
    /// Loads the new card by id, keeps the first result that has an owner id and maps it; null
    /// means none qualified. ShowLoading drives the parent's Wait while the call runs.
    /// </summary>
    private async Task<MultiRecipientEmailContactModel> GetContact(long contactCardId)
    {
        switch (ObjectType)
        {
            case BusinessObjectType.Quote:
            case BusinessObjectType.Invoice:
            case BusinessObjectType.OperationOrder:
            case BusinessObjectType.RepairOrder:
            case BusinessObjectType.SaleOrder:
            case BusinessObjectType.ProductOrConsumableReturn:
            case BusinessObjectType.CustomerPaymentLink:
            case BusinessObjectType.CustomerStatement:
            case BusinessObjectType.RepairQuote:
            case BusinessObjectType.InviteCustomer:
                var customerContactCard = (await _customerService.LoadShortContactCardsByIds([contactCardId]).ShowLoading(ParentViewModel.Wait)).
                    FirstOrDefault(x => x.CustomerId.HasValue);
                return customerContactCard == null ? null : MapContact(customerContactCard);
            case BusinessObjectType.PurchaseOrder:
                var vendorContactCard = (await _vendorService.LoadShortContactCardsByIds([contactCardId]).ShowLoading(ParentViewModel.Wait)).FirstOrDefault(x => x.OwnerId.HasValue);
                return vendorContactCard == null ? null : MapContact(vendorContactCard);
            default:
                throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Reads CustomerId.Value, so callers pass only cards whose customer id is set; every caller in
    /// this class filters for that first.
    /// </summary>
    private MultiRecipientEmailContactModel MapContact(CustomerContactCardShortModel customerContact)
    {
        return new MultiRecipientEmailContactModel
        {
            OwnerId = customerContact.CustomerId.Value,
            Email = customerContact.Email
        };
    }

    /// <summary>
    /// Same as the customer mapping, reading OwnerId.Value, which callers check first.
    /// </summary>
    private MultiRecipientEmailContactModel MapContact(VendorContactCardShortModel vendorContact)
    {
        return new MultiRecipientEmailContactModel
        {
            OwnerId = vendorContact.OwnerId.Value,
            Email = vendorContact.Email
        };
    }

    /// <summary>
    /// Backs the To rule. A row without an owner passes, a blank To fails, and otherwise the whole
    /// string must be a run of addresses.
    /// </summary>
    private bool IsContactsValid()
    {
        if (SelectedOwner == null)
        {
            return true;
        }

        if (string.IsNullOrWhiteSpace(ContactCardTo))
        {
            return false;
        }

        var regex = new Regex(@"^(([a-zA-Z0-9_\-\+\.]+)@((\[[0-9]{1,3}" +
                              @"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\" +
                              @".)+))([a-zA-Z]{2,6}|[0-9]{1,3})(\]?)(\s*(;|,)\s*|\s*$))*$");

        var valid = regex.Match(ContactCardTo);
        return valid.Success;
    }

    /// <summary>
    /// Backs the owner rule. Without a parent the row is invalid. A row without an owner passes
    /// here, and ValidateNullValue still runs the check on null.
    /// </summary>
    private bool ValidateOwner()
    {
        if (ParentViewModel == null)
        {
            return false;
        }

        if (SelectedOwner == null)
        {
            return true;
        }

        // The row fails when another row has the same owner id. For example, two rows both set to
        // owner 7 each report an error. Because the ids are nullable, two owners without ids also
        // count as equal.
        return ParentViewModel.OwnerContacts != null && !ParentViewModel.OwnerContacts.Any(x =>
            x.SelectedOwner?.Id == SelectedOwner.Id && x != this);
    }
}
