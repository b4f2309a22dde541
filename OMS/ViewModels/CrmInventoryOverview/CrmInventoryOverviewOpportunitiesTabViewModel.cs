/*
 * Drives a filterable, paged list of opportunity customers together with a child offer list for
 * the selected customer. The filter panel's lookup lists are loaded once during initialization.
 * Before each search, ApplySearchParams copies the user's choices into Filter, and each returned
 * DTO is wrapped in an item view model. After every load the first item is selected. A selection
 * change initializes the child offer list the first time and refreshes it after that. A separate
 * paged customer search fills the customer picker.
 */
using OMS.Utils;
using OMS.Models.Shared.Crm.Inventory;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Filter.Crm;
using OMS.Remote.Services.Crm;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Domain.Models.Filter;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System;
using OMS.Remote.Services.Interfaces;

namespace OMS.ViewModels.CrmInventoryOverview;

public class CrmInventoryOverviewOpportunitiesTabViewModel : ListViewModel<CRMInventoryOpportunityCustomerDto, CRMInventoryOpportunityCustomersFilter,
    CRMInventoryOverviewOpportunityCustomerItemViewModel>
{
    #region Backing Field

    /// <summary>
    /// These services only fill the filter lookups and the customer picker; the CRMInventoryService
    /// is handed to the base class instead.
    /// </summary>
    private readonly CustomerService _customerService;
    private readonly BrandService _brandService;
    private readonly CategoryService _categoryService;
    private readonly DepartmentService _departmentService;
    private readonly SalesRepresentativeService _salesRepresentativeService;
    
    /// <summary>
    /// The parent is held weakly, so ParentViewModel returns null before it is set or once the
    /// parent has been collected.
    /// </summary>
    private WeakReferenceEx<CrmInventoryOverviewViewModel> _parentViewModel;
    private ObservableCollection<BrandDto> _brands;
    private ObservableCollection<NameDescriptionDto> _categories;
    private ObservableCollection<NameDto> _departments;
    private ObservableCollection<NameDto> _salesReps;
    private ObservableCollection<BrandDto> _selectedBrands;
    private ObservableCollection<NameDescriptionDto> _selectedCategories;
    private ObservableCollection<NameDto> _selectedDepartments;
    private string _description;
    private ObservableCollection<NameDto> _selectedSalesReps;

    /// <summary>
    /// Offer status checkboxes; each maps one-to-one onto a Filter flag in ApplySearchParams.
    /// </summary>
    private bool _offerStatusSent;
    private bool _offerStatusResponded;
    private bool _offerStatusOrdered;
    private bool _offerStatusClosed;
    
    /// <summary>
    /// Results of the customer picker search, replaced on the first page and extended on later
    /// pages.
    /// </summary>
    private ObservableRangeCollection<CustomerShortDto> _customers;
    private CustomerShortDto _selectedCustomer;
    #endregion

    #region Constructors

    public CrmInventoryOverviewOpportunitiesTabViewModel(ViewParams viewParams,
        CRMInventoryService crmInventoryService,
        NavigationManager navigationManager,
        Messenger messenger,
        CustomerService customerService, 
        BrandService brandService, 
        CategoryService categoryService,
        DepartmentService departmentService,
        SalesRepresentativeService salesRepresentativeService,
        CrmInventoryOverviewOpportunitiesOfferListViewModel opportunityOffersViewModel)
        : base(viewParams, crmInventoryService, navigationManager, messenger)
    {
        _customerService = customerService;
        _brandService = brandService;
        _categoryService = categoryService;
        _departmentService = departmentService;
        _salesRepresentativeService = salesRepresentativeService;

        // Links the child offer list back to this tab; the child itself is only initialized later,
        // on the first selection change.
        OpportunityOffersViewModel = opportunityOffersViewModel;
        OpportunityOffersViewModel.ParentViewModel = this;
    }

    #endregion

    #region Properties

    #region Commands

    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersCommand
    {
        // Each page request from the customer picker goes through SearchCustomers with its own
        // Skip.
        get { return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersCommand, SearchCustomers); }
    }

    #endregion
    
    public CrmInventoryOverviewOpportunitiesOfferListViewModel OpportunityOffersViewModel { get; set; }
    public CrmInventoryOverviewViewModel ParentViewModel
    {
        get { return _parentViewModel?.Target; }
        set { _parentViewModel = new WeakReferenceEx<CrmInventoryOverviewViewModel>(value); }
    }
    
    public ObservableCollection<BrandDto> Brands
    {
        get { return _brands; }
        set { SetProperty(ref _brands, value); }
    }
    public ObservableCollection<NameDescriptionDto> Categories
    {
        get { return _categories; }
        set { SetProperty(ref _categories, value); }
    }
    public ObservableCollection<NameDto> Departments
    {
        get { return _departments; }
        set { SetProperty(ref _departments, value); }
    }
    public ObservableCollection<NameDto> SalesReps
    {
        get { return _salesReps; }
        set { SetProperty(ref _salesReps, value); }
    }
    
    public ObservableCollection<BrandDto> SelectedBrands
    {
        get { return _selectedBrands; }
        set { SetProperty(ref _selectedBrands, value); }
    }
    public ObservableCollection<NameDescriptionDto> SelectedCategories
    {
        get { return _selectedCategories; }
        set { SetProperty(ref _selectedCategories, value); }
    }
    public string Description {get{ return _description;} set { SetProperty(ref _description, value); } }
    public ObservableCollection<NameDto> SelectedDepartments
    {
        get { return _selectedDepartments; }
        set { SetProperty(ref _selectedDepartments, value); }
    }
    public ObservableCollection<NameDto> SelectedSalesReps
    {
        get { return _selectedSalesReps; }
        set { SetProperty(ref _selectedSalesReps, value); }
    }
    
    public bool OfferStatusSent {get{return _offerStatusSent;} set { SetProperty(ref _offerStatusSent, value); } }
    public bool OfferStatusResponded {get{return _offerStatusResponded;} set { SetProperty(ref _offerStatusResponded, value); } }
    public bool OfferStatusOrdered {get{return _offerStatusOrdered;} set { SetProperty(ref _offerStatusOrdered, value); } }
    public bool OfferStatusClosed {get{return _offerStatusClosed;} set { SetProperty(ref _offerStatusClosed, value); } }
    
    public ObservableRangeCollection<CustomerShortDto> Customers { get{return _customers;} set { SetProperty(ref _customers, value); } }
    public CustomerShortDto SelectedCustomer { get{return _selectedCustomer;} set { SetProperty(ref _selectedCustomer, value); } }

    #endregion

    #region Protected    

    /// <summary>
    /// Lazily yields a newly resolved item view model per DTO, assigning Model before yielding so
    /// callers only ever receive items whose pass-through properties can be read.
    /// </summary>
    protected override IEnumerable<CRMInventoryOverviewOpportunityCustomerItemViewModel> MapSearchResultToItems(IEnumerable<CRMInventoryOpportunityCustomerDto> items)
    {
        foreach (var model in items)
        {
            var itemViewModel = DependencyLocatorBase.Resolve<CRMInventoryOverviewOpportunityCustomerItemViewModel>();
            itemViewModel.Model = model;
            yield return itemViewModel;
        }
    }

    protected override Task ActionAfterLoad(bool concat)
    {
        // Picks the first item, or null for an empty result, whether concat is true or false;
        // after a page is appended, the selection therefore jumps back to the first item of the
        // whole list.
        SelectedModel = Items.FirstOrDefault();
        
        return Task.CompletedTask;
    }

    protected override async Task<bool> InitializeInternal()
    {
        // The handler is registered before base initialization, so a selection made while the base
        // loads, such as the one ActionAfterLoad sets, can reach the offer list.
        SelectedModelChanged.Add(SelectedModel_Changed);
        
        await base.InitializeInternal();

        // The lookups load one after another; if a service call throws, the exception ends
        // initialization before the later lists are set, and true is not returned.
        var brands = await _brandService.GetAll();
        Brands = new ObservableCollection<BrandDto>(brands);
        
        var categories = await _categoryService.GetAll(false, false);
        Categories = new ObservableCollection<NameDescriptionDto>(categories);
        
        // Take = int.MaxValue asks for every department in one page rather than a limited slice.
        var departments = await _departmentService.Search(new SearchFilterModel
        {
            Take = int.MaxValue
        });
        Departments = new ObservableCollection<NameDto>(departments);
        
        var salesReps = await _salesRepresentativeService.GetAll();
        SalesReps = new ObservableCollection<NameDto>(salesReps);
        
        return true;
    }

    protected override void DestroyInternal()
    {
        // Undoes the registration made in InitializeInternal so a destroyed tab no longer drives
        // the offer list.
        SelectedModelChanged.Remove(SelectedModel_Changed);
        
        base.DestroyInternal();
    }
    
    private void SelectedModel_Changed(object sender, EventArgs e)
    {
        // The first selection change initializes the offer list; later changes only refresh it, so
        // this path initializes the list at most once.
        if (OpportunityOffersViewModel.IsInitialized)
        {
            OpportunityOffersViewModel.RefreshData();
        }
        else
        {
            OpportunityOffersViewModel.Initialize();
        }
    }

    /// <summary>
    /// Copies the current panel state into Filter just before a search; the UI properties
    /// themselves are never read by the search directly from here.
    /// </summary>
    protected override void ApplySearchParams()
    {
        Filter.OfferStatusSent = OfferStatusSent;
        Filter.OfferStatusResponded = OfferStatusResponded;
        Filter.OfferStatusOrdered = OfferStatusOrdered;
        Filter.OfferStatusClosed = OfferStatusClosed;
        
        Filter.CustomerId = SelectedCustomer?.Id;
        // A null selection leaves the ID list null, and entries without an Id are dropped: brands
        // with Ids 4, null and 9 give [4, 9], while an empty selection gives an empty list.
        Filter.BrandIds = SelectedBrands?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
        Filter.CategoryIds = SelectedCategories?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
        Filter.ItemDescription = Description;
        Filter.DepartmentIds = SelectedDepartments?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
        Filter.SalesRepresentativeIds = SelectedSalesReps?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
    }
    
    protected override async Task ClearFilter()
    {
        // The fields are set directly, bypassing the setters, and RaisePropertiesChanged is called
        // once afterwards. Selections become new empty collections rather than null, so the next
        // ApplySearchParams sends empty ID lists.
        _offerStatusSent = false;
        _offerStatusResponded = false;
        _offerStatusOrdered = false;
        _offerStatusClosed = false;
        
        _selectedCustomer = null;
        _selectedBrands = new ObservableCollection<BrandDto>();
        _selectedCategories = new ObservableCollection<NameDescriptionDto>();
        _description = null;
        _selectedDepartments = new ObservableCollection<NameDto>();
        _selectedSalesReps = new ObservableCollection<NameDto>();

        RaisePropertiesChanged();
        // The reload runs only after every field has been reset and the change has been raised.
        await RefreshData();
    }

    private async Task<bool> SearchCustomers(SearchFilterModel filter)
    {
        var result = await _customerService.SearchCustomersByName(filter);
        
        // A Skip of 0 starts a new search and replaces the collection; any other Skip appends. For
        // example, a first call with Skip 0 that yields 20 customers replaces the list, and a
        // follow-up call with Skip 20 adds to those 20.
        if (filter.Skip == 0)
        {
            Customers = new ObservableRangeCollection<CustomerShortDto>(result);
        }
        else
        {
            Customers.AddRange(result);
        }
        
        // Reports whether this page held any customers. An empty appended page returns false and
        // leaves the list as it was, while an empty first page leaves an empty list.
        return result.Any();
    }
    #endregion

    #region Private

    #endregion

    #region Event Handlers

    #endregion
}
