/*
 * Drives the customer quoting list. The tab, customer and delivery-range setters each start a new
 * search when their value changes. ApplySearchParams copies those selections into Filter, and each
 * search result becomes a row view model. Counters are loaded from the same Filter, so the tab
 * totals follow the same selections as the list. A row is opened by its Id through the transaction
 * navigation helper, and the customer picker is filled page by page into the shared Customers
 * collection.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Counters.QuotingManagement;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Quoting.Models.Enums;
using OMS.Quoting.Models.QuotingManagement;
using OMS.Quoting.Models.QuotingManagement.Filters;
using OMS.Quoting.Navigation;
using OMS.Quoting.Navigation.Models;
using OMS.Quoting.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Resources;

namespace OMS.Quoting.ViewModels.QuotingManagement.CustomerQuotingManagement;

public class CustomerQuotingManagementListViewModel : ListViewModel<QuotingManagementBaseModel, CustomerQuotingManagementFilter, CustomerQuotingManagementListItemViewModel>
{
    private readonly CustomerService _customerService;
    private readonly QuotingService _service;
    private readonly QuotingNavigationExplorer _quotingNavigationExplorer;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    /// <summary>
    /// Starts on Preorder, so ApplySearchParams sends Preorder as the bucket until the tab is
    /// changed.
    /// </summary>
    private TenderOrderStatus _selectedTab = TenderOrderStatus.Preorder;
    private QuotingManagementBaseCountersModel _counters;
    private DateRange _deliveryDateRange;
    private CustomerShortDto _selectedCustomer;
    private ObservableRangeCollection<CustomerShortDto> _customers;

    public CustomerQuotingManagementListViewModel(ViewParams viewParams, QuotingService service, NavigationManager navigationManager, Messenger messenger, QuotingNavigationExplorer quotingNavigationExplorer,
        CustomerService customerService, ITransactionNavigationHelper transactionNavigationHelper) :
        base(viewParams, service, navigationManager, messenger)
    {
        _quotingNavigationExplorer = quotingNavigationExplorer;
        _customerService = customerService;
        _transactionNavigationHelper = transactionNavigationHelper;
        _service = service;
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);

    public TenderOrderStatus SelectedTab
    {
        get => _selectedTab;
        set
        {
            // A search starts only when SetProperty reports a new value. Forget starts it without
            // awaiting, so the setter returns before any results arrive.
            if (SetProperty(() => SelectedTab, ref _selectedTab, value))
            { Search().Forget(); }
        }
    }

    public QuotingManagementBaseCountersModel Counters
    {
        get => _counters;
        set => SetProperty(() => Counters, ref _counters, value);
    }

    public DateRange DeliveryDateRange
    {
        get => _deliveryDateRange;
        set
        {
            if (SetProperty(() => DeliveryDateRange, ref _deliveryDateRange, value))
            { Search().Forget(); }
        }
    }

    public ObservableRangeCollection<CustomerShortDto> Customers
    {
        get => _customers;
        set => SetProperty(() => Customers, ref _customers, value);
    }

    public CustomerShortDto SelectedCustomer
    {
        get => _selectedCustomer;
        set
        {
            if (SetProperty(() => SelectedCustomer, ref _selectedCustomer, value))
            { Search().Forget(); }
        }
    }
    public override string NoItemsMessage => Dictionary.l_requestsNotFound;

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();


        return true;
    }

    protected override IEnumerable<CustomerQuotingManagementListItemViewModel> MapSearchResultToItems(IEnumerable<QuotingManagementBaseModel> items)
    {
        var result = new List<CustomerQuotingManagementListItemViewModel>();

        foreach (var item in items)
        {
            // Each row is resolved from the container so it gets its own injected services. Model
            // is assigned before Initialize, so initialization already sees the data.
            var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<CustomerQuotingManagementListItemViewModel>();

            viewModel.Model = item;
            viewModel.Initialize();

            result.Add(viewModel);
        }

        return result;
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        Filter.Bucket = SelectedTab;

        // A missing selection becomes a null filter value. For example, with no customer and a
        // null range, CustomerId, DeliveryDateFrom and DeliveryDateTo are all sent as null.
        Filter.CustomerId = SelectedCustomer?.Id;
        Filter.DeliveryDateFrom = DeliveryDateRange?.StartDate;
        Filter.DeliveryDateTo = DeliveryDateRange?.EndDate;
    }
    protected override async Task RefreshCounters()
    {
        // Reads the current Filter, so the counts reflect whatever ApplySearchParams last wrote
        // into it.
        Counters = await _service.LoadCustomerQuotingManagementRequestCounters(Filter);
    }

    protected override Task ClearFilter()
    {
        // Both assignments go through their setters, so clearing can start up to two searches: one
        // for each value that was not already null.
        SelectedCustomer = null;
        DeliveryDateRange = null;
        return Task.CompletedTask;
    }

    protected override void EditModel()
    {
        // Needs a selected model with an Id, because Id.Value is read. The navigation model is
        // stored under InputParameter before ShowEditDialog runs.
        var navigationModel = new TenderOrderNavigationModel { TenderOrderId = SelectedModel.Id.Value, BusinessObjectType = BusinessObjectType.CustomerTenderOrderManagement };
        ViewParams["InputParameter"] = navigationModel;

        ShowEditDialog();
    }


    protected override void ShowEditDialog()
    {
        // Opens the customer tender-order transaction for the selected Id; with no selection the
        // Id passed is null.
        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.CustomerTenderOrderManagement, SelectedModel?.Id);
    }

    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        var result = await _customerService.SearchCustomersByName(filter);

        // A Skip of 0 marks the first page and replaces the whole list; later pages append. For
        // example, Skip 20 adds the next results after the first 20. The return value says whether
        // this page had any rows.
        if (filter.Skip == 0)
            Customers = new ObservableRangeCollection<CustomerShortDto>(result);
        else
            Customers.AddRange(result);

        return result.Any();
    }
}
