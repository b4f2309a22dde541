/*
 * Edits one expense line of a bill. It wraps a BillExpenseModel and exposes its account, customer,
 * amount and memo for binding, and it reports changes to the parent bill view model so the bill
 * can update its total and counts and add blank rows. A row can start as a blank placeholder with
 * validation off. Choosing an account turns it into a real line and switches validation on, the
 * same state Initialize sets for a line that already has an id or an account. The customer and
 * account pickers page their search results through commands: a filter with Skip zero replaces the
 * list and later pages are appended to it. Group validation changes are forwarded to the parent
 * between AttachEvents and DestroyInternal.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using MireDex.Client.Attributes;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core;
using OMS.Core.Base.Events;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.Item;
using OMS.Models.Schedule;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Enums.Item;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Customer;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Navigation;

namespace OMS.ViewModels.Bill.Edit;

public class BillExpenseViewModel : EditViewModel<BillExpenseModel>
{
    private readonly ChartOfAccountProvider _chartOfAccountProvider;
    private readonly CustomerService _customerService;
    private readonly LinkedExpensesService _linkedExpensesService;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly MessageDialog _messageDialog;

    private ObservableRangeCollection<CustomerShortDto>? _customers;
    private ObservableRangeCollection<ChartOfAccountShortInfoDto>? _accounts;

    private bool _isEmptyItem;
    private bool _hasLinkedExpenses;
    private IList<string>? _linkedExpenses;
    private bool _isBillableAccount;

    /// <summary>
    /// The parent is held through WeakReferenceEx and read through Target, and every call on it
    /// uses ?., so those calls are skipped whenever Target yields null.
    /// </summary>
    private WeakReferenceEx<BillViewModel>? _parentViewModel;

    public BillExpenseViewModel(ChartOfAccountProvider chartOfAccountProvider, CustomerService customerService, LinkedExpensesService linkedExpensesService, NavigationExplorer navigationExplorer,
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager, 
        Messenger messenger,
        MessageDialog messageDialog) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _chartOfAccountProvider = chartOfAccountProvider;
        _customerService = customerService;
        _linkedExpensesService = linkedExpensesService;
        _navigationExplorer = navigationExplorer;
        _messageDialog = messageDialog;
    }

    /// <summary>
    /// Each search command runs a paged search and returns true only when the page held at least
    /// one result.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByName);

    public DelegateCommand AddNewCustomerCommand => GetCommand<DelegateCommand, string?>(() => AddNewCustomerCommand, AddNewCustomer);

    public AsyncDelegateCommand<SearchFilterModel> SearchAccountByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchAccountByNameCommand, SearchAccountByName);

    public BillViewModel? ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<BillViewModel>(value);
    }

    public ObservableRangeCollection<ChartOfAccountShortInfoDto>? Accounts
    {
        get => _accounts;
        set { _accounts = value; RaisePropertyChanged(() => Accounts); }
    }

    public ObservableRangeCollection<CustomerShortDto>? Customers
    {
        get => _customers;
        set { _customers = value; RaisePropertyChanged(() => Customers); }
    }

    /// <summary>
    /// An account given to a blank row makes it a line: its validation starts, as a loaded line's
    /// does, and the bill adds a new blank row when none is left.
    /// </summary>
    [RequiredRule(Order = 0, RuleGroup = "Items Tab")]
    public ChartOfAccountShortInfoDto? ChartOfAccount
    {
        get => Model.ChartOfAccount;
        set
        {
            // The guard runs only when SetProperty reports a change on a row still marked empty.
            // IsEmptyItem is cleared before the parent is called, so the parent's check for a
            // remaining blank row already sees this row as filled.
            if (SetProperty(() => ChartOfAccount, () => Model.ChartOfAccount, Model, value) && IsEmptyItem)
            {
                InitValidationManager(false);
                ValidationManager.Enabled = DefaultValidationMode;
                IsEmptyItem = false;
                ParentViewModel?.CheckAddNewEmptyExpense();
                ParentViewModel?.UpdateCounts();
            }
        }
    }

    public CustomerShortDto? Customer { get => Model.Customer; set { Model.Customer = value; RaisePropertyChanged(() => Customer); } }

    public bool IsEmptyItem { get => _isEmptyItem; set { _isEmptyItem = value; RaisePropertyChanged(() => IsEmptyItem); } }

    [RequiredRule(Order = 0, RuleGroup = "Items Tab")]
    public decimal? Amount { get => Model.Amount; set { SetProperty(() => Amount, () => Model.Amount, Model, value); ParentViewModel?.UpdateTotal(); } }

    public string? Memo { get => Model.Memo; set => SetProperty(() => Memo, () => Model.Memo, Model, value); }

    public IList<Models.Shared.Base.NameDto>? LinkedOrders => Model.LinkedOrders;

    public bool IsBillableAccount { get => _isBillableAccount; set { _isBillableAccount = value; RaisePropertyChanged(() => IsBillableAccount); } }

    /// <summary>
    /// Billable, AutoApplyLandedCost, LinkedOrders and SelectedClass read the model directly and
    /// raise no change notifications of their own.
    /// </summary>
    public bool Billable => Model.Billable;

    public bool AutoApplyLandedCost => Model.AutoApplyLandedCost;

    public bool HasLinkedExpenses { get => _hasLinkedExpenses; set { _hasLinkedExpenses = value; RaisePropertyChanged(() => HasLinkedExpenses); } }

    public IList<string>? LinkedExpenses { get => _linkedExpenses; set { _linkedExpenses = value; RaisePropertyChanged(() => LinkedExpenses); } }

    public Models.Shared.Base.NameDescriptionDto? SelectedClass => Model.DynamicDictionaryClass;

    public override async Task Initialize()
    {
        await InitializeInternal();

        // A saved line (it has an Id) or one loaded with an account is validated at once. A new
        // blank row keeps validation off until the ChartOfAccount setter enables it.
        if (Model.Id != null || Model.ChartOfAccount != null)
        {
            InitValidationManager(false);
            ValidationManager.Enabled = DefaultValidationMode;
        }

        LinkedExpenses = Model.LinkedExpenses;
        // When LinkedExpenses is null, the lifted comparison null > 0 is false, so
        // HasLinkedExpenses becomes false rather than throwing.
        HasLinkedExpenses = LinkedExpenses?.Count > 0;
        if (ChartOfAccount != null)
        {
            // The billable flag is derived from the account loaded here; the ChartOfAccount setter
            // does not recompute it.
            IsBillableAccount = _chartOfAccountProvider.IsBillable(ChartOfAccount);
        }
    }

    public async void SearchExpenses(string? itemName = null)
    {
        // The search is run for this line's Id with the order-expenses type. Only the names of the
        // items flagged as selected are kept, and they replace LinkedExpenses as a whole.
        var items = await _linkedExpensesService.SearchExpenseItemsByNameAsync(itemName, Model.Id, LinkedExpensesTypes.OrderExpenses);
        LinkedExpenses = items.Where(x => x.IsSelected).Select(x => x.Name).ToList();
        HasLinkedExpenses = LinkedExpenses.Any();
    }

    private async Task<bool> SearchAccountByName(SearchFilterModel filter)
    {
        var accounts = await _chartOfAccountProvider.SearchByName(filter);

        // Skip zero marks a fresh search, so the list is rebuilt. A later page is appended to the
        // list the first page created. An empty page returns false.
        if (filter.Skip == 0)
        {
            Accounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(accounts);
        }
        else
        {
            Accounts!.AddRange(accounts);
        }

        return accounts.Any();
    }

    protected override void AttachEvents()
    {
        // The handler added here is removed in DestroyInternal with the same method, so the
        // validation manager drops its reference to this row.
        ValidationManager.GroupHasErrorsStateChanged.Add(GroupValidationStateChanged);
    }

    protected override void DestroyInternal()
    {
        ValidationManager.GroupHasErrorsStateChanged.Remove(GroupValidationStateChanged);
        base.DestroyInternal();
    }

    private void AddNewCustomer(string? customerName)
    {
        // The typed search text, an input flag and the customer company type are placed in
        // ViewParams for the quick-add window to read before it is shown.
        ViewParams["AddNewSearch"] = customerName;
        ViewParams["InputParameter"] = true;
        ViewParams["OrderType"] = CompanyType.Customer;

        var result = _navigationExplorer.ShowQuickAddCustomerWindow();

        // Only a dialog result that is present and true counts; a cancelled or unset result leaves
        // the customer unchanged.
        if (result.Result.HasValue && result.Result.Value)
        {
            var newCustomer = result.GetOutputResult<CustomerShortDto>();
            // A returned customer without an Id is discarded and not selected.
            if (newCustomer?.Id == null)
            {
                return;
            }

            // The new customer goes to the top of the current picker list before it is selected,
            // so it shows without a new search.
            Customers!.Insert(0, newCustomer);

            Customer = newCustomer;
        }
    }

    /// <summary>
    /// The paging rules are the same as the account search: Skip zero replaces Customers, other
    /// pages are appended, and an empty page returns false.
    /// </summary>
    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        var customers = await _customerService.SearchCustomersByName(filter);

        if (filter.Skip == 0)
        {
            Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
        }
        else
        {
            Customers!.AddRange(customers);
        }

        return customers.Any();
    }

    private void GroupValidationStateChanged(object? sender, GenericEventArgs<KeyValuePair<string, bool>> e)
    {
        ParentViewModel?.GroupValidationStateChanged(sender, e);
    }
}
