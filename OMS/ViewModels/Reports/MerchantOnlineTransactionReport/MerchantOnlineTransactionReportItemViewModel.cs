/*
 * Wraps one merchant online transaction report row, showing its reference number and letting the
 * user pick a customer for it. The chosen customer is written straight into the row's model.
 * Candidates come from a paged name search, or from a quick-add window whose new customer is put
 * at the top of the list and selected. Selection is stored here, and the parent report is reached
 * through a weak reference. Setting selection through the ISelectableItemViewModel interface also
 * runs the parent's SelectionChanged, while SetSelection alone only raises the property change.
 */
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Reports;
using OMS.Remote.Services.Customer;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Customer;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Navigation;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports.MerchantOnlineTransactionReport;

public class MerchantOnlineTransactionReportItemViewModel : EditViewModel<MerchantOnlineTransactionsReportListItemDto>, ISelectableItemViewModel
{
    private readonly CustomerService _customerService;
    private readonly NavigationExplorer _navigationExplorer;

    /// <summary>
    /// Weak reference to the owning report; ParentViewModel returns null once it is collected or
    /// was never set.
    /// </summary>
    private WeakReferenceEx<MerchantOnlineTransactionReportViewModel> _parentViewModel;
    private bool _selected;
    private ObservableRangeCollection<CustomerShortDto> _customersForItems;
    private string _newCustomerName;

    public MerchantOnlineTransactionReportItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
        Messenger messenger, CustomerService customerService, NavigationExplorer navigationExplorer) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _customerService = customerService;
        _navigationExplorer = navigationExplorer;
    }

    #region Commands

    public AsyncDelegateCommand<SearchFilterModel> SearchCustomerForItemsCommand => GetAsyncCommand(() => SearchCustomerForItemsCommand, SearchCustomerForItems);

    public DelegateCommand AddNewCustomerCommand => GetCommand<string>(() => AddNewCustomerCommand, AddNewCustomer);

    #endregion

    public MerchantOnlineTransactionReportViewModel ParentViewModel
    {
        get { return _parentViewModel?.Target; }
        set { _parentViewModel = new WeakReferenceEx<MerchantOnlineTransactionReportViewModel>(value); }
    }

    #region Properties

    public string NewCustomerName => _newCustomerName;

    [RequiredRule]
    public CustomerShortDto Customer
    {
        get => Model.Customer;
        // The value is stored on Model.Customer, not in a field, so the row's DTO carries the
        // choice directly.
        set => SetProperty(() => Customer, () => Model.Customer, Model, value);
    }

    public string RefNum => Model.RefNum;

    public bool Selected => _selected;

    /// <summary>
    /// Updates and announces the flag without telling the parent; only the interface setter below
    /// adds that call.
    /// </summary>
    public void SetSelection(bool value)
    {
        _selected = value;

        RaisePropertyChanged(() => Selected);
    }

    /// <summary>
    /// Explicit implementation: a set made through the interface updates the flag and then lets the
    /// parent recompute its selection state.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => Selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }

    #region LookUps

    public ObservableRangeCollection<CustomerShortDto> CustomersForItems
    {
        get => _customersForItems;
        set
        {
            _customersForItems = value;
            RaisePropertyChanged(() => CustomersForItems);
        }
    }

    #endregion

    #endregion

    #region Private

    private async Task<bool> SearchCustomerForItems(SearchFilterModel filter)
    {
        var result = await _customerService.SearchCustomersByName(filter);

        // Skip 0 marks the first page, which replaces the list; later pages append. For example,
        // Skip 0 returning 20 customers builds a new list of 20, and Skip 20 adds the next batch
        // to it.
        if (filter.Skip == 0)
        {
            CustomersForItems = new ObservableRangeCollection<CustomerShortDto>(result);
        }
        else
        {
            CustomersForItems.AddRange(result);
        }

        // Always reports success once the search call returns.
        return true;
    }

    private void AddNewCustomer(string customerName)
    {
        // The quick-add window reads its inputs from the shared ViewParams: the typed name,
        // InputParameter set to true, and a General company type.
        ViewParams[ViewParamsDefaultKeys.AddNewSearch] = customerName;
        ViewParams[ViewParamsDefaultKeys.InputParameter] = true;
        ViewParams[ViewParamsDefaultKeys.OrderType] = CompanyType.General;

        var result = _navigationExplorer.ShowQuickAddCustomerWindow();

        // A null or false dialog result leaves the list and the current customer unchanged.
        if (result.Result != null)
        {
            if (result.Result == true)
            {
                var customer = result.GetOutputResult<CustomerShortDto>();
                // A returned customer without an Id is ignored.
                if (customer?.Id == null)
                {
                    return;
                }
                // Inserting at index 0 puts the new customer first, and it is already in the list
                // when it becomes the selected Customer.
                CustomersForItems.Insert(0, customer);

                Customer = customer;
            }
        }
    }
    #endregion
}
