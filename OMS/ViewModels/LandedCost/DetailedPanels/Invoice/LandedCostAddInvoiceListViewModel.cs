/*
 * Finds invoices for landed cost, filtered by number, date range, item, customer, warehouse,
 * brands and categories. InitializeInternal reads company settings to decide whether brand and
 * category lists are loaded. ApplySearchParams copies the filter properties into Filter, and
 * MapSearchResultToItems turns the returned DTOs into row view models linked back to this list.
 * The warehouse and customer pickers page through their own searches, replacing their collection
 * on the first page and appending after it. ActionAfterLoad recomputes SelectAll on full reloads
 * and tells ParentViewModel to re-check commands, and an InvoiceAdded message starts a fresh
 * search.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Filter.Invoice;
using OMS.Models.Shared.Invoice.LandedCost;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using OMS.Utils;
using OMS.Utils.Settings;
using OMS.Utils.Helpers.Messenger;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Providers;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;

namespace OMS.ViewModels.LandedCost.DetailedPanels.Invoice;
using Dictionary = OMS.Resources.Dictionary;

public class LandedCostAddInvoiceListViewModel : ListViewModel<LandedCostInvoiceOrderListItemDto, LandedCostInvoiceFilter, LandedCostAddInvoiceListItemViewModel>
{
    #region Fields

    /// <summary>
    /// Set only by ActionAfterLoad and ClearFilter; SelectAll exposes it without a setter.
    /// </summary>
    private bool _selectAll;
    private string _invoiceNumber;
    private DateRange _invoiceDateRange;

    private ObservableRangeCollection<WarehouseDto> _warehouses;
    private WarehouseDto _selectedWarehouse;

    private ObservableCollection<BrandDto> _brands;
    private ObservableCollection<BrandDto> _selectedBrands;

    private ObservableCollection<NameDescriptionDto> _categories;
    private ObservableCollection<NameDescriptionDto> _selectedCategories;

    private readonly BrandService _brandService;
    private readonly CategoryService _categoryService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly UserSettings _userSettings;
    private readonly WarehouseService _warehouseService;
    private readonly CustomerService _customerService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;

    /// <summary>
    /// Held through WeakReferenceEx; the getter returns null until a parent is assigned.
    /// </summary>
    private WeakReferenceEx<BaseViewModel> _parentViewModel;

    private ObservableRangeCollection<CustomerShortDto> _customers;
    private CustomerShortDto _selectedCustomer;

    #endregion

    #region Ctor

    public LandedCostAddInvoiceListViewModel(LandedCostService landedCostService, NavigationManager navigationManager, Messenger messenger,
        ViewParams viewParams, SearchItemViewModel searchItemViewModel, BrandService brandService, CategoryService categoryService,
        CompanySettingsProvider companySettingsProvider, ITransactionNavigationHelper transactionNavigationHelper, UserSettings userSettings,
        WarehouseService warehouseService, CustomerService customerService) : base(viewParams, landedCostService, navigationManager, messenger)
    {
        _brandService = brandService;
        _categoryService = categoryService;
        _companySettingsProvider = companySettingsProvider;
        _transactionNavigationHelper = transactionNavigationHelper;
        _userSettings = userSettings;
        _warehouseService = warehouseService;
        _customerService = customerService;
        SearchItemViewModel = searchItemViewModel;
        // This list becomes the search helper's parent here, and DestroyInternal clears that link
        // again before the base teardown.
        SearchItemViewModel.IsNotNeedRefresh = true;
        SearchItemViewModel.ParentViewModel = this;
    }

    #endregion

    #region Commands

    public DelegateCommand OpenInvoiceCommand => GetCommand<DelegateCommand, long?>(() => OpenInvoiceCommand, OpenInvoice);
    
    public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand =>
        GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehouses);
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);
    #endregion

    #region Properties

    public BaseViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<BaseViewModel>(value);
    }

    public bool SelectAll => _selectAll;

    public SearchItemViewModel SearchItemViewModel { get; }

    public string InvoiceNumber
    {
        get => _invoiceNumber;
        set
        {
            _invoiceNumber = value;
            RaisePropertyChanged(() => InvoiceNumber);
        }
    }

    public DateRange InvoiceDateRange
    {
        get => _invoiceDateRange;
        set
        {
            _invoiceDateRange = value;
            RaisePropertyChanged(() => InvoiceDateRange);
        }
    }

    public ObservableRangeCollection<WarehouseDto> Warehouses
    {
        get => _warehouses;
        set
        {
            _warehouses = value;
            RaisePropertyChanged(() => Warehouses);
        }
    }

    public WarehouseDto SelectedWarehouse
    {
        get => _selectedWarehouse;
        set
        {
            _selectedWarehouse = value;
            RaisePropertyChanged(() => SelectedWarehouse);
        }
    }

    public ObservableCollection<BrandDto> Brands
    {
        get => _brands;
        set
        {
            _brands = value;
            RaisePropertyChanged(() => Brands);
        }
    }

    public ObservableCollection<NameDescriptionDto> Categories
    {
        get => _categories;
        set
        {
            _categories = value;
            RaisePropertyChanged(() => Categories);
        }
    }

    public ObservableCollection<BrandDto> SelectedBrands
    {
        get => _selectedBrands;
        set
        {
            _selectedBrands = value;
            RaisePropertyChanged(() => SelectedBrands);
        }
    }

    public ObservableCollection<NameDescriptionDto> SelectedCategories
    {
        get => _selectedCategories;
        set
        {
            _selectedCategories = value;
            RaisePropertyChanged(() => SelectedCategories);
        }
    }

    /// <summary>
    /// Plain auto-properties with no change notification, so InitializeInternal raises the
    /// notification itself after setting them.
    /// </summary>
    public bool UseBrands { get; set; }

    public bool UseCategories { get; set; }

    public ObservableRangeCollection<CustomerShortDto> Customers
    {
        get => _customers;
        set
        {
            _customers = value;
            RaisePropertyChanged(() => Customers);
        }
    }

    public CustomerShortDto SelectedCustomer
    {
        get => _selectedCustomer;
        set
        {
            _selectedCustomer = value;
            RaisePropertyChanged(() => SelectedCustomer);
        }
    }

    /// <summary>
    /// Stored in the shared user settings rather than in a field here, so the toggle's value lives
    /// in _userSettings and each search copies it into Filter.ViewAll.
    /// </summary>
    public bool ViewAll
    {
        get => _userSettings.ViewAll;
        set => SetProperty(() => ViewAll, () => _userSettings.ViewAll,
            _userSettings, value);
    }

    public override string NoItemsMessage => Dictionary.l_ordersNotFound;

    protected override long Take => 100;

    public bool ShowCustomerDisplayName { get; set; }
	
    #endregion
    
    #region Methods

    /// <summary>
    /// Select is lazy: each enumeration of the result resolves new row view models from the
    /// container and starts their initialization again.
    /// </summary>
    protected override IEnumerable<LandedCostAddInvoiceListItemViewModel> MapSearchResultToItems(IEnumerable<LandedCostInvoiceOrderListItemDto> items) =>
        items.Select(x =>
        {
            var model = DependencyLocatorBase.DependencyContainer.Resolve<LandedCostAddInvoiceListItemViewModel>();
            model.ParentViewModel = this;
            model.Model = x;

            // Initialization is started without waiting, so the row is returned and shown before
            // it finishes; Parent and Model are already set when it starts.
            model.Initialize().Forget();
            return model;
        });

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // Company settings decide which filters exist; brand and category lists are fetched only
        // for the enabled ones and otherwise stay null.
        var settings = await _companySettingsProvider.Get();
        UseBrands = settings.VendorUseBrands;
        RaisePropertyChanged(() => UseBrands);
        UseCategories = settings.VendorUseCategories;
        RaisePropertyChanged(() => UseCategories);
        // Not announced to bindings; SearchCustomersByName reads it each time it runs.
        ShowCustomerDisplayName = settings.ShowCustomerDisplayNameOnOrders;

        if (UseBrands)
        {
            var brands = await _brandService.GetAll();
            Brands = new ObservableCollection<BrandDto>(brands);
        }

        if (UseCategories)
        {
            var categories = await _categoryService.GetAll();
            Categories = new ObservableCollection<NameDescriptionDto>(categories);
        }

        return true;
    }

    protected override void ApplySearchParams()
    {
        // Base parameters are applied first, then each filter control is copied into Filter,
        // overwriting values left from the previous search.
        base.ApplySearchParams();

        Filter.InvoiceNumber = InvoiceNumber;
        Filter.ItemId = SearchItemViewModel.SelectedItem?.Id;
        Filter.CustomerId = SelectedCustomer?.Id;
        // Entries without an Id are dropped, so brands with Ids 4, null and 9 give [4, 9]. A null
        // selection gives null, while ClearFilter's empty selection gives an empty list.
        Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList( );
        Filter.CategoryIds = SelectedCategories?.Where(x=>x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.WarehouseId = SelectedWarehouse?.Id;
        Filter.ViewAll = ViewAll;

        if (InvoiceDateRange != null && !InvoiceDateRange.IsEmpty)
        {
            Filter.InvoiceDateFrom = InvoiceDateRange.StartDate;
            Filter.InvoiceDateTo = InvoiceDateRange.EndDate;
        }
        else
        {
            // Both ends are cleared so that a range from an earlier search does not carry over
            // when the picker is emptied.
            Filter.InvoiceDateFrom = Filter.InvoiceDateTo = null;
        }
    }

    protected override async Task ClearFilter()
    {
        SearchItemViewModel.Clear();
        InvoiceNumber = null;
        InvoiceDateRange = null;
        SelectedCustomer = null;
        // Selections are reset to empty collections rather than null, so the next search sends
        // empty id lists.
        SelectedBrands = new ObservableCollection<BrandDto>();
        SelectedCategories = new ObservableCollection<NameDescriptionDto>();
        SelectedWarehouse = null;
        _selectAll = false;
        RaisePropertyChanged(() => SelectAll);


        // The search runs right after every filter is reset, so the list reloads with the cleared
        // filters.
        await Search(true);
    }

    protected override Task<bool> InitColumnPicker()
    {
        // Does no column setup and reports success at once.
        return Task.FromResult(true);
    }

    protected override void AttachEvents()
    {
        base.AttachEvents();
        // Any added invoice, whatever its Id, triggers a new search through AddedInvoice.
        Messenger.Register<long>(EventMessageTypes.InvoiceAdded, AddedInvoice, this);
    }

    protected override void DestroyInternal()
    {
        SearchItemViewModel.ParentViewModel = null;
        base.DestroyInternal();
    }

    protected override async Task ActionAfterLoad(bool concat)
    {
        await base.ActionAfterLoad(concat);

        if (!concat)
        {
            // All on an empty list is true, so the Count check keeps SelectAll false when nothing
            // loaded. Appended pages (concat) leave it unchanged.
            _selectAll = Items.All(x => x.Selected) && Items.Count > 0;
            RaisePropertyChanged(() => SelectAll);
        }
        
        // Runs on every load, appended pages included, so the parent re-checks its commands
        // against the current rows.
        ParentViewModel?.RaiseCanExecuteChanged();
    }

    private void AddedInvoice(long id)
    {
        // Not awaited, so the message handler returns before the search completes.
        Search().Forget();
    }

    private void OpenInvoice(long? invoiceId)
    {
        // A null Id opens nothing; otherwise the Id is opened as an Invoice.
        if (!invoiceId.HasValue)
            return;

        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Invoice, invoiceId);
    }

    private async Task<bool> SearchWarehouses(SearchFilterModel filter)
    {
        // Materialized once, so building the collection and the Any check read the same array.
        var result = (await _warehouseService.Search(filter.GetNameFilter())).ToArray();

        // Skip 0 starts a new collection, announced through the Warehouses setter. A later page
        // appends to it, which expects a first page to have created it.
        if (filter.Skip == 0)
        {
            Warehouses = new ObservableRangeCollection<WarehouseDto>(result);
        }
        else
        {
            Warehouses.AddRange(result);
        }

        // Returns whether this page held any warehouses; an empty page returns false.
        return result.Any();
    }

    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        // ShowCustomerDisplayName, set from company settings in InitializeInternal, decides
        // whether display names are requested.
        var result = await _customerService.SearchCustomersByName(filter, true, returnCustomerDisplayName: ShowCustomerDisplayName);

        // Same paging pattern as SearchWarehouses: the first page replaces Customers and later
        // pages append to it.
        if (filter.Skip == 0)
        {
            Customers = new ObservableRangeCollection<CustomerShortDto>(result);
        }
        else
        {
            Customers.AddRange(result);
        }

        return result.Any();
    }
    #endregion
}
