/*
 * Drives the vendor quoting list, which has a Requests tab and a Quotes tab, each with its own
 * sub-tab bucket. The tab, sub-tab, vendor, customer and delivery-range setters each start a
 * search when their value changes. ApplySearchParams copies all of them, plus the shared ViewAll
 * setting, into Filter, and the same Filter feeds the counters. Opening a row, comparing and
 * adding new requests go through the transaction helper and the quoting navigation explorer. The
 * user-settings subscription made in InitializeInternal is removed in DestroyInternal, so the two
 * must stay paired.
 */
using System.Collections;
using System.ComponentModel;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Counters.QuotingManagement;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Quoting.Models.Enums;
using OMS.Quoting.Models.PreQuote;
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
using OMS.Utils.Settings;
using VendorService = OMS.Remote.Services.VendorService;
using OMS.Resources;

namespace OMS.Quoting.ViewModels.QuotingManagement.VendorQuotingManagement;

public class VendorQuotingManagementListViewModel : ListViewModel<VendorQuotingManagementModel, VendorQuotingManagementFilter, VendorQuotingManagementListItemViewModel>
{
    private readonly CustomerService _customerService;
    private readonly VendorService _vendorService;
    private readonly QuotingService _service;
    private readonly QuotingNavigationExplorer _quotingNavigationExplorer;
    private readonly UserSettings _userSettings;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private TenderOrderStatus _selectedRequestSubTab;
    private VendorQuoteStatus _selectedQuoteSubTab;
    /// <summary>
    /// Either Requests or Quotes. It decides which sub-tab bucket applies, which empty-list message
    /// shows, and which transaction a row opens.
    /// </summary>
    private VendorManagementQuotingTabType _selectedTab;
    private VendorQuotingManagementCountersModel _counters;
    private DateRange? _deliveryDateRange;
    private VendorListDto _selectedVendor;
    private ObservableRangeCollection<VendorListDto> _vendors;
    private CustomerShortDto _selectedCustomer;
    private ObservableRangeCollection<CustomerShortDto> _customers;

    public VendorQuotingManagementListViewModel(ViewParams viewParams,
        QuotingService service, NavigationManager navigationManager, Messenger messenger, QuotingNavigationExplorer quotingNavigationExplorer, CustomerService customerService,
        VendorService vendorService, UserSettings userSettings, ITransactionNavigationHelper transactionNavigationHelper) :
        base(viewParams, service, navigationManager, messenger)
    {
        _quotingNavigationExplorer = quotingNavigationExplorer;
        _customerService = customerService;
        _vendorService = vendorService;
        _service = service;
        _userSettings = userSettings;
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    public DelegateCommand AddNewCommand => GetCommand(() => AddNewCommand, AddNew);
    public DelegateCommand CompareCommand => GetCommand(() => CompareCommand, Compare, CanCompare);
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);
    public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

    public VendorManagementQuotingTabType SelectedTab
    {
        get => _selectedTab;
        set
        {
            // On a real tab change the search starts, then both sub-tabs go back to None. Each
            // reset starts its own search only if that sub-tab was not already None.
            if (SetProperty(() => SelectedTab, ref _selectedTab, value))
            {
                Search().Forget();
                SelectedRequestSubTab = TenderOrderStatus.None;
                SelectedQuoteSubTab = VendorQuoteStatus.None;

                // NoItemsMessage is computed from SelectedTab and has no setter, so its change
                // must be announced here for the view to refresh the text.
                RaisePropertyChanged(nameof(NoItemsMessage));
            }
        }
    }

    public TenderOrderStatus SelectedRequestSubTab
    {
        get => _selectedRequestSubTab;
        set
        {
            if (SetProperty(() => SelectedRequestSubTab, ref _selectedRequestSubTab, value))
            { Search().Forget(); }
        }
    }

    public VendorQuoteStatus SelectedQuoteSubTab
    {
        get => _selectedQuoteSubTab;
        set
        {
            if (SetProperty(() => SelectedQuoteSubTab, ref _selectedQuoteSubTab, value))
            { Search().Forget(); }
        }
    }

    public VendorQuotingManagementCountersModel Counters
    {
        get => _counters;
        set => SetProperty(() => Counters, ref _counters, value);
    }

    public DateRange? DeliveryDateRange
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

    public ObservableRangeCollection<VendorListDto> Vendors
    {
        get => _vendors;
        set => SetProperty(() => Vendors, ref _vendors, value);
    }

    public VendorListDto SelectedVendor
    {
        get => _selectedVendor;
        set
        {
            if (SetProperty(() => SelectedVendor, ref _selectedVendor, value))
            { Search().Forget(); }
        }
    }

    /// <summary>
    /// ViewAll has no backing field. It reads and writes the shared UserSettings object, so every
    /// view bound to those settings sees the same value.
    /// </summary>
    public bool ViewAll { get => _userSettings.ViewAll; set => SetProperty(() => ViewAll, () => _userSettings.ViewAll, _userSettings, value); }
    public override string NoItemsMessage => SelectedTab == VendorManagementQuotingTabType.Requests ? Dictionary.l_requestsNotFound : Dictionary.l_quotesNotFound;

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // These assignments go through the setters, so any value that differs from the current one
        // starts a search. The delivery range starts as a fresh DateRange instance rather than
        // null.
        SelectedTab = VendorManagementQuotingTabType.Requests;
        SelectedRequestSubTab = TenderOrderStatus.None;
        SelectedQuoteSubTab = VendorQuoteStatus.None;
        DeliveryDateRange = new DateRange();

        // An empty property name subscribes to changes of any UserSettings property. Because the
        // weak event manager is used, the settings object does not keep this view model alive.
        PropertyChangedEventManager.AddHandler(_userSettings, UserSettings_PropertyChanged, string.Empty);

        return true;
    }

    protected override void DestroyInternal()
    {
        // Removes the handler added in InitializeInternal, using the same arguments, before the
        // base cleanup runs.
        PropertyChangedEventManager.RemoveHandler(_userSettings, UserSettings_PropertyChanged, string.Empty);

        base.DestroyInternal();
    }

    private void UserSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // A change to any setting, not only ViewAll, re-announces ViewAll and reloads the data
        // without awaiting it.
        RaisePropertyChanged(() => ViewAll);
        RefreshData().Forget();
    }

    protected override IEnumerable<VendorQuotingManagementListItemViewModel> MapSearchResultToItems(IEnumerable<VendorQuotingManagementModel> items)
    {
        var result = new List<VendorQuotingManagementListItemViewModel>();

        foreach (var item in items)
        {
            // A new row is resolved per model. Model is set before Initialize, whose task is
            // started but not awaited, so rows are returned while their initialization may still
            // be running.
            var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<VendorQuotingManagementListItemViewModel>();

            viewModel.Model = item;
            viewModel.Initialize().Forget();

            result.Add(viewModel);
        }

        return result;
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        // Both sub-tab buckets are sent whichever tab is active; switching tabs resets them to
        // None.
        Filter.SelectedTab = SelectedTab;
        Filter.QuoteBucket = SelectedQuoteSubTab;
        Filter.RequestBucket = SelectedRequestSubTab;

        Filter.VendorId = SelectedVendor?.Id;
        Filter.CustomerId = SelectedCustomer?.Id;
        Filter.DeliveryDateFrom = DeliveryDateRange?.StartDate;
        Filter.DeliveryDateTo = DeliveryDateRange?.EndDate;

        // Reads the shared setting at search time, so a ViewAll change applies to the next search
        // or refresh.
        Filter.ViewAll = ViewAll;
    }

    protected override async Task RefreshCounters()
    {
        Counters = await _service.LoadVendorQuotingManagementCounters(Filter);
    }

    protected override Task ClearFilter()
    {
        SelectedVendor = null;
        SelectedCustomer = null;
        // Resets the range to a new DateRange instead of null, so on the next search
        // DeliveryDateFrom and DeliveryDateTo come from that fresh instance.
        DeliveryDateRange = new DateRange();
        return Task.CompletedTask;
    }

    protected override void EditModel()
    {
        // On Requests, a navigation model goes under InputParameter; on Quotes, the bare Id goes
        // under Id. Any other tab value sets nothing before ShowEditDialog runs.
        if (SelectedTab == VendorManagementQuotingTabType.Requests)
        {
            var navigationModel = new TenderOrderNavigationModel { TenderOrderId = SelectedModel.Id.Value, BusinessObjectType = BusinessObjectType.VendorRequestForQuoteManagement };
            ViewParams["InputParameter"] = navigationModel;
        }
        else if (SelectedTab == VendorManagementQuotingTabType.Quotes)
        {
            ViewParams["Id"] = SelectedModel.Id;
        }

        ShowEditDialog();
    }


    protected override void ShowEditDialog()
    {
        // Chooses the transaction type by tab; a tab other than Requests or Quotes opens nothing.
        if (SelectedTab == VendorManagementQuotingTabType.Requests)
        {
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.VendorRequestForQuoteManagement, SelectedModel?.Id);
        }
        else if (SelectedTab == VendorManagementQuotingTabType.Quotes)
        {
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.VendorQuoteManagement, SelectedModel?.Id);
        }
    }

    private void AddNew()
    {
        _quotingNavigationExplorer.ShowRequestedItemsEditWindow();
    }


    private bool CanCompare()
    {
        // Compare is enabled only when a row is selected. Compare still needs that row to have an
        // Id, because it reads Id.Value.
        return SelectedModel != null;
    }

    private void Compare()
    {
        // The selected row's Id is passed as the quote request to compare and is placed in
        // ViewParams before the approve window opens.
        var navigationModel = new CreateQuoteRequestModel { QuoteRequestId = SelectedModel.Id.Value };
        ViewParams["InputParameter"] = navigationModel;

        _quotingNavigationExplorer.ShowApproveQuoteEditWindow();
    }

    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        var result = await _customerService.SearchCustomersByName(filter);

        // The first page (Skip 0) replaces the customer list and later pages append to it. The
        // result reports whether this page returned anything.
        if (filter.Skip == 0)
            Customers = new ObservableRangeCollection<CustomerShortDto>(result);
        else
            Customers.AddRange(result);

        return result.Any();
    }

    private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
    {
        // The value returned by GetNameFilter is turned into a vendor filter. Vendors is replaced
        // on every call, whatever filter.Skip is.
        var result = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));
        Vendors = new ObservableRangeCollection<VendorListDto>(result);
        return result.Any();
    }
}
