/*
 * Backs the form that creates a journal entry moving a credit balance from one party to another,
 * where each side is a customer or a vendor depending on the transaction type. Initialization
 * builds a fresh SaveJournalEntryModel dated now in UTC. It then reads the transaction type and an
 * optional preselected source party from the view parameters, and setting the type relabels the
 * whole form. The two search commands route by type to a customer or vendor search, which fills or
 * pages the From and To picker lists. Most bound properties read and write Model directly, so
 * Model must exist before they are used; Save sends it to the journal entry service and shows any
 * validation error returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.JournalEntry;
using OMS.Models.Shared.Vendor;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.JournalEntry;
using OMS.Utils;
using ViewParamName = OMS.Utils.ViewParamsDefaultKeys;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;

namespace OMS.ViewModels.JournalEntry;

public class CreateOrUpdateJournalEntryViewModel : EditViewModel<SaveJournalEntryModel>
{
    #region Private Members

    private readonly NavigationExplorer _navigationExplorer;
    private readonly CustomerService _customerService;
    private readonly VendorService _vendorService;
    private readonly Remote.Services.JournalEntryService _journalEntryService;
    private readonly MessageDialog _messageDialog;

    /// <summary>
    /// Picker lists for the two sides, null until a search or the preselection sets them; a search
    /// with Skip above zero appends to the existing list, so a first-page search must have created
    /// it.
    /// </summary>
    private ObservableRangeCollection<NameDto> _entitiesFrom;
    private ObservableRangeCollection<NameDto> _entitiesTo;
    private string _footerNote = string.Empty;
    /// <summary>
    /// Placeholder texts only; initialization always sets TransactionType, whose setter replaces
    /// these labels and the title.
    /// </summary>
    private string _fromLabel = "Customer From";
    private string _toLabel = "Customer To";
    private string _title = "Create Journal Entry";
    private JournalTransactionType _transactionType;

    #endregion

    public CreateOrUpdateJournalEntryViewModel(IValidationManager validationManager,
        ViewParams viewParams,
        NavigationExplorer navigationExplorer,
        NavigationManager navigationManager,
        CustomerService customerService,
        VendorService vendorService,
        Remote.Services.JournalEntryService journalEntryService,
        MessageDialog messageDialog,
        Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
        _customerService = customerService;
        _vendorService = vendorService;
        _journalEntryService = journalEntryService;
        _messageDialog = messageDialog;
    }

    #region Public Properties

    public string Title
    {
        get => _title;
        set
        {
            _title = value;
            RaisePropertyChanged(() => Title);
        }
    }

    public JournalTransactionType TransactionType
    {
        get => _transactionType;
        set
        {
            // Labels, footer note and title are recomputed before the type's own change is raised;
            // a type outside the four handled cases leaves the previous texts in place.
            _transactionType = value;
            UpdateLabelsAndFooterNote();
            RaisePropertyChanged(() => TransactionType);
        }
    }

    public string FromLabel
    {
        get => _fromLabel;
        set
        {
            _fromLabel = value;
            RaisePropertyChanged(() => FromLabel);
        }
    }

    public string ToLabel
    {
        get => _toLabel;
        set
        {
            _toLabel = value;
            RaisePropertyChanged(() => ToLabel);
        }
    }

    /// <summary>
    /// Each command runs a router that decides at call time whether this side searches customers or
    /// vendors, so a type change takes effect on the next search.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchEntityFromByNameCommand =>
        GetAsyncCommand(() => SearchEntityFromByNameCommand, SearchEntityFromByName);

    public AsyncDelegateCommand<SearchFilterModel> SearchEntityToByNameCommand =>
        GetAsyncCommand(() => SearchEntityToByNameCommand, SearchEntityToByName);

    [RequiredRule]
    public DateTime? JournalDate
    {
        get => Model.JournalDate;
        // Writes through to Model rather than a field here, so the saved model and the form never
        // diverge.
        set => SetProperty(() => JournalDate, () => Model.JournalDate, Model, value);
    }

    public ObservableRangeCollection<NameDto> EntitiesFrom
    {
        get => _entitiesFrom;
        set
        {
            _entitiesFrom = value;
            RaisePropertyChanged(() => EntitiesFrom);
        }
    }

    [RequiredRule]
    public NameDto SelectedEntityFrom
    {
        get => Model.EntityFrom;
        set
        {
            // Null assignments are ignored, so when a picker clears its selection, for example
            // after its list is replaced, the party already chosen stays in Model; this property
            // cannot clear a selection.
            if (value != null)
                SetProperty(() => SelectedEntityFrom, () => Model.EntityFrom, Model, value);
        }
    }

    public ObservableRangeCollection<NameDto> EntitiesTo
    {
        get => _entitiesTo;
        set
        {
            _entitiesTo = value;
            RaisePropertyChanged(() => EntitiesTo);
        }
    }

    [RequiredRule]
    public NameDto SelectedEntityTo
    {
        get => Model.EntityTo;
        set
        {
            if (value != null)
                SetProperty(() => SelectedEntityTo, () => Model.EntityTo, Model, value);
        }
    }

    /// <summary>
    /// Both rules apply, so null, zero or a negative amount fails validation; 0.01 is the smallest
    /// accepted value.
    /// </summary>
    [RequiredRule]
    [NumericMinValueRule(MinValue = 0.01)]
    public decimal? Amount
    {
        get => Model.Amount;
        set => SetProperty(() => Amount, () => Model.Amount, Model, value);
    }

    /// <summary>
    /// Memo is capped at 500 characters.
    /// </summary>
    [StringLengthRule(500)]
    public string Memo
    {
        get => Model.Memo;
        set => SetProperty(() => Memo, () => Model.Memo, Model, value);
    }

    /// <summary>
    /// The entry number is capped at 11 characters.
    /// </summary>
    [StringLengthRule(11)]
    public string Number
    {
        get => Model.Number;
        set => SetProperty(() => Number, () => Model.Number, Model, value);
    }

    public string FooterNote
    {
        get => _footerNote;
        set
        {
            _footerNote = value;
            RaisePropertyChanged(() => FooterNote);
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Replaces any earlier Model, so every value entered before initialization is discarded.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        _ = await base.InitializeInternal();

        Model = new SaveJournalEntryModel
        {
            JournalDate = DateTime.UtcNow
        };

        // The AdditionalData parameter carries the transaction type; without it the form defaults
        // to a customer-to-customer transfer. Assigning through the property, not the field, is
        // what updates the labels.
        if (ViewParams.HasValue<JournalTransactionType>(ViewParamName.AdditionalData))
        {
            TransactionType = ViewParams.Get<JournalTransactionType>(ViewParamName.AdditionalData);
        }
        else
        {
            TransactionType = JournalTransactionType.CustomerToCustomer;
        }

        // Handle the InputParameter for pre-selecting the FROM entity (e.g., Customer)
        if (ViewParams.HasValue<NameDto>(ViewParamName.InputParameter))
        {
            // The preselected party becomes the only list entry before it is selected, so the
            // selection is one of the picker's items.
            var fromEntity = ViewParams.Get<NameDto>(ViewParamName.InputParameter);
            EntitiesFrom = [fromEntity];
            SelectedEntityFrom = fromEntity;
        }

        // Notify UI of all relevant property changes
        RaisePropertyChanged(() => JournalDate);
        // JournalDate must be raised again because Model was replaced underneath its getter; the
        // label raises repeat ones already sent by the TransactionType setter.
        RaisePropertyChanged(() => FromLabel);
        RaisePropertyChanged(() => ToLabel);
        RaisePropertyChanged(() => FooterNote);
        return true;
    }

    /// <summary>
    /// Returns true only when the service reports the entry saved. Otherwise any server validation
    /// error is pushed into the validation manager so the form can show it, and false keeps the
    /// window open for correction.
    /// </summary>
    protected override async Task<bool> Save(BaseChildControl window)
    {
        var result = await _journalEntryService.SaveJournalEntry(Model);

        if (result.IsSaved)
        {
            return true;
        }

        if (result.ValidationError is not null)
        {
            ValidationManager.SetLocalValidationError(result.ValidationError);
        }

        return false;
    }

    /// <summary>
    /// Maps each of the four types to fixed texts. For example, VendorToCustomer gives "Vendor
    /// Giving Credit (From)", "Customer Receiving Credit (To)" and the title "Vendor Credit Offset
    /// To Customer".
    /// </summary>
    private void UpdateLabelsAndFooterNote()
    {
        switch (TransactionType)
        {
            case JournalTransactionType.CustomerToCustomer:
                FromLabel = "Customer Giving Credit (From)";
                ToLabel   = "Customer Receiving Credit (To)";
                FooterNote = "This will move an existing credit balance from the FROM customer to the TO customer.";
                Title      = "Customer Credit Transfer";
                break;
            case JournalTransactionType.CustomerToVendor:
                FromLabel = "Customer Giving Credit (From)";
                ToLabel   = "Vendor Receiving Credit (To)";
                FooterNote = "This will move an existing credit balance from the FROM customer to the TO vendor.";
                Title      = "Customer Credit Offset To Vendor";
                break;
            case JournalTransactionType.VendorToCustomer:
                FromLabel = "Vendor Giving Credit (From)";
                ToLabel   = "Customer Receiving Credit (To)";
                FooterNote = "This will move an existing credit balance from the FROM vendor to the TO customer.";
                Title      = "Vendor Credit Offset To Customer";
                break;
            case JournalTransactionType.VendorToVendor:
                FromLabel = "Vendor Giving Credit (From)";
                ToLabel   = "Vendor Receiving Credit (To)";
                FooterNote = "This will move an existing credit balance from the FROM vendor to the TO vendor.";
                Title      = "Vendor Credit Transfer";
                break;
        }
    }

    /// <summary>
    /// True for the two types whose source is a customer. CustomerToVendor makes this true and
    /// IsCustomerDestination false, so From searches customers and To searches vendors.
    /// </summary>
    public bool IsCustomerSource =>
        TransactionType == JournalTransactionType.CustomerToCustomer ||
        TransactionType == JournalTransactionType.CustomerToVendor;

    public bool IsCustomerDestination =>
        TransactionType == JournalTransactionType.CustomerToCustomer ||
        TransactionType == JournalTransactionType.VendorToCustomer;

    /// <summary>
    /// Result is the chosen search's result: whether the requested page held any entries.
    /// </summary>
    private async Task<bool> SearchEntityFromByName(SearchFilterModel filter)
    {
        return IsCustomerSource
            ? await SearchCustomersFrom(filter)
            : await SearchVendorsFrom(filter);
    }

    private async Task<bool> SearchEntityToByName(SearchFilterModel filter)
    {
        return IsCustomerDestination
            ? await SearchCustomersTo(filter)
            : await SearchVendorsTo(filter);
    }

    #region Search methods

    /// <summary>
    /// Each customer found is tagged as CustomerLedger before it is listed. Skip 0 starts a new
    /// list, for example the first 20 matches with Take 20, while Skip 20 appends the next page to
    /// the current one.
    /// </summary>
    private async Task<bool> SearchCustomersFrom(SearchFilterModel filter)
    {
        var result = await _customerService.SearchCustomersByName(filter);
        foreach (var customer in result)
        {
            // Tagging happens on the returned objects themselves before they are cast to NameDto
            // for the shared list.
            customer.BusinessObjectType = BusinessObjectType.CustomerLedger;
        }

        if (filter.Skip == 0)
        {
            EntitiesFrom = new ObservableRangeCollection<NameDto>(result.Cast<NameDto>());
        }
        else
        {
            _entitiesFrom.AddRange(result.Cast<NameDto>());
        }

        // False when the page is empty, for example when Skip is past the last match.
        return result.Any();
    }

    /// <summary>
    /// Same as the From customer search, but fills or pages the To list.
    /// </summary>
    private async Task<bool> SearchCustomersTo(SearchFilterModel filter)
    {
        var result = await _customerService.SearchCustomersByName(filter);
        foreach (var customer in result)
        {
            customer.BusinessObjectType = BusinessObjectType.CustomerLedger;
        }

        if (filter.Skip == 0)
        {
            EntitiesTo = new ObservableRangeCollection<NameDto>(result.Cast<NameDto>());
        }
        else
        {
            _entitiesTo.AddRange(result.Cast<NameDto>());
        }

        return result.Any();
    }

    /// <summary>
    /// Translates the generic search filter into a VendorFilter: the search text becomes Name,
    /// while query, paging and ordering are copied unchanged.
    /// </summary>
    private async Task<bool> SearchVendorsFrom(SearchFilterModel filter)
    {
        var result = await _vendorService.Search(new VendorFilter
        {
            Name = filter.Search,
            Query = filter.Query,
            Take = filter.Take,
            Skip = filter.Skip,
            OrderBy = filter.OrderBy,
            OrderDirection = filter.OrderDirection
        });

        // Each vendor is reduced to Id and Name and tagged VendorLedger, then cast to NameDto so
        // vendors and customers can share one picker list type.
        var vendorResult = result.Select(x => new VendorShortInfoDto
        {
            Id = x.Id,
            Name = x.Name,
            BusinessObjectType = BusinessObjectType.VendorLedger
        }).Cast<NameDto>().ToList();

        if (filter.Skip == 0)
        {
            EntitiesFrom = new ObservableRangeCollection<NameDto>(vendorResult);
        }
        else
        {
            _entitiesFrom.AddRange(vendorResult);
        }

        // The count test runs on the raw search result, which has the same length as the projected
        // list.
        return result.Any();
    }

    /// <summary>
    /// Same as the From vendor search, but fills or pages the To list.
    /// </summary>
    private async Task<bool> SearchVendorsTo(SearchFilterModel filter)
    {
        var result = await _vendorService.Search(new VendorFilter
        {
            Name = filter.Search,
            Query = filter.Query,
            Take = filter.Take,
            Skip = filter.Skip,
            OrderBy = filter.OrderBy,
            OrderDirection = filter.OrderDirection
        });

        var vendorResult = result.Select(x => new VendorShortInfoDto
        {
            Id = x.Id,
            Name = x.Name,
            BusinessObjectType = BusinessObjectType.VendorLedger
        }).Cast<NameDto>().ToList();

        if (filter.Skip == 0)
        {
            EntitiesTo = new ObservableRangeCollection<NameDto>(vendorResult);
        }
        else
        {
            _entitiesTo.AddRange(vendorResult);
        }

        return result.Any();
    }

    #endregion

    #endregion
}
