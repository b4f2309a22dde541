/*
 * Drives a searchable list of brand opportunities with a linked details view. The constructor
 * links the details view model back to this list and starts with the New status.
 * InitializeInternal initializes the base and the details view, then loads all brands and
 * categories for the filter choices. Search results are wrapped in item view models that point
 * back to this list, counters are reloaded from the current filter, and name lookups refill
 * Customers. ClearFilter resets the filter fields and searches again.
 */
using System.Collections.ObjectModel;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.BrandOpportunity;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Filter.BrandOpportunity;
using OMS.Remote.Services.BrandOpportunity;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;

using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Crm.DetailedPanels;
using OMS.Utils.Helpers.Messenger;


using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums.Crm.Brand;

namespace OMS.ViewModels.Crm.Opportunities;

public class OpportunitiesListViewModel : ListViewModel<BrandOpportunityListItemDto, BrandOpportunityFilter, OpportunitiesListItemViewModel>
{
    private readonly CustomerService _customerService;
    private readonly BrandService _brandService;
    private readonly CategoryService _categoryService;
    private readonly BrandOpportunityService _brandOpportunityService;

    public OpportunitiesListViewModel(ViewParams viewParams, BrandOpportunityService service, NavigationManager navigationManager, Messenger messenger,
        OpportunityDetailsViewModel opportunityDetailsViewModel, CustomerService customerService,
        BrandService brandService, CategoryService categoryService, BrandOpportunityService brandOpportunityService)
        : base(viewParams, service, navigationManager, messenger)
    {
        OpportunityDetailsViewModel = opportunityDetailsViewModel;
        _customerService = customerService;
        _brandService = brandService;
        _categoryService = categoryService;
        _brandOpportunityService = brandOpportunityService;
        // The details view gets this list as its parent before either one is initialized.
        OpportunityDetailsViewModel.ParentViewModel = this;

        // SelectedStatus has no setter, so the backing field is written directly and the change is
        // announced by hand.
        _selectedStatus = BrandOpportunityStatus.New;
        RaisePropertyChanged(() => SelectedStatus);
    }

    public DelegateCommand OpenDetailsCommand => GetCommand(() => OpenDetailsCommand, OpenDetails);
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);


    #region Filter params

    public OpportunityDetailsViewModel OpportunityDetailsViewModel { get; set; }

    private DateRange _date;
    /// <summary>
    /// The filter properties here are read-only views over fields that, in this class, only
    /// ClearFilter writes, each time followed by an explicit change notification.
    /// </summary>
    public DateRange Date => _date;

    private string _orderNumber;
    public string OrderNumber => _orderNumber;

    private ObservableCollection<CustomerShortDto> _customers;
    public ObservableCollection<CustomerShortDto> Customers { get => _customers; set { _customers = value; RaisePropertyChanged(() => Customers); } }

    private CustomerShortDto _selectedCustomer = null;
    public CustomerShortDto SelectedCustomer => _selectedCustomer;

    private ObservableCollection<BrandDto> _brands;
    public ObservableCollection<BrandDto> Brands { get => _brands; set { _brands = value; RaisePropertyChanged(() => Brands); } }

    private ObservableCollection<BrandDto> _selectedBrands;
    public ObservableCollection<BrandDto> SelectedBrands => _selectedBrands;

    private ObservableCollection<NameDescriptionDto> _categories;
    public ObservableCollection<NameDescriptionDto> Categories { get => _categories; set { _categories = value; RaisePropertyChanged(() => Categories); } }

    private ObservableCollection<NameDescriptionDto> _selectedCategories;
    public ObservableCollection<NameDescriptionDto> SelectedCategories => _selectedCategories;

    private string _customerPO;
    public string CustomerPO => _customerPO;

    private BrandOpportunityStatus _selectedStatus;
    public BrandOpportunityStatus SelectedStatus => _selectedStatus;

    private BrandOpportunityCountersDto _counters;
    public BrandOpportunityCountersDto Counters { get => _counters; set { _counters = value; RaisePropertyChanged(() => Counters); } }

    #endregion

    #region Private mehtods

    protected override IEnumerable<OpportunitiesListItemViewModel> MapSearchResultToItems(IEnumerable<BrandOpportunityListItemDto> items)
    {
        // Select is lazy, so the lambda resolves and initializes item view models only when the
        // sequence is enumerated, and runs again on each enumeration.
        return items.Select(x =>
        {
            var viewModel = DependencyLocatorBase.Resolve<OpportunitiesListItemViewModel>();
            viewModel.Model = x;
            viewModel.ParentViewModel = this;

            // Initialize is started but not awaited, so the item is returned before its own
            // loading finishes.
            viewModel.Initialize().Forget();

            return viewModel;
        });
    }

    protected override async Task ClearFilter()
    {
        // SelectedStatus is not reset here, so the chosen status stays in force after clearing.
        _date = null;
        RaisePropertyChanged(() => Date);

        _orderNumber = null;
        RaisePropertyChanged(() => OrderNumber);

        _selectedCustomer = null;
        RaisePropertyChanged(() => SelectedCustomer);

        _selectedBrands = new ObservableCollection<BrandDto>();
        RaisePropertyChanged(() => SelectedBrands);

        _selectedCategories = new ObservableCollection<NameDescriptionDto>();
        RaisePropertyChanged(() => SelectedCategories);

        _customerPO = null;
        RaisePropertyChanged(() => CustomerPO);

        // Clearing always ends with a new search. Brands and categories are reset to empty
        // collections, not null.
        await Search();
    }

    protected override async Task<bool> InitializeInternal()
    {
        // Base initialization and the details view finish before the brand and category lookups,
        // which then run one after another.
        await base.InitializeInternal();
        await OpportunityDetailsViewModel.Initialize();

        var brands = await _brandService.GetAll();
        Brands = new ObservableCollection<BrandDto>(brands);

        var categories = await _categoryService.GetAll();
        Categories = new ObservableCollection<NameDescriptionDto>(categories);

        return true;
    }

    protected override async Task RefreshCounters()
    {
        // Counters are loaded with the same Filter object the list search uses, so they follow the
        // current filter values.
        Counters = await _brandOpportunityService.LoadCounters(Filter);
    }

    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        var customers = await _customerService.SearchCustomersByName(filter);
        // Each name search replaces Customers with a new collection, which raises a single change
        // notification.
        Customers = new ObservableCollection<CustomerShortDto>(customers);

        return true;
    }

    private void OpenDetails()
    {
        // With no selected row, Show receives null.
        OpportunityDetailsViewModel.Show(SelectedModel?.Id);
    }
    #endregion
}
