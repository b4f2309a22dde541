/*
 * Drives a paged, filterable list of bills that can be added to a landed cost. Filter inputs such
 * as numbers, vendor, warehouse, brands, categories, date range and item are copied into Filter by
 * ApplySearchParams before each search. Vendor and warehouse pickers fill their lists page by
 * page, and brand and category lists load only when company settings enable them. Each result row
 * becomes a container-resolved item view model that points back here. After a load, SelectAll is
 * recomputed and the parent refreshes its commands. Bill deletion messages trigger a fresh search.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Bill.LandedCost;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Filter.Bill;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Remote;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;

namespace OMS.ViewModels.LandedCost.DetailedPanels.AddBill;

public class LandedCostAddBillListViewModel : ListViewModel<LandedCostBillOrderListItemDto, LandedCostBillFilter,
    LandedCostAddBillListItemViewModel>
{
    /// <summary>
    /// Read-only to bindings; it changes only in ActionAfterLoad and ClearFilter, which raise the
    /// change themselves.
    /// </summary>
    private bool _selectAll;
    private string _poNumber;
    private string _billNumber;
    private DateRange _billDateRange;
    private VendorListDto _selectedVendor;
    private ObservableRangeCollection<VendorListDto> _vendors;
    private ObservableRangeCollection<WarehouseDto> _warehouses;
    private WarehouseDto _selectedWarehouse;
    private string _referenceNumber;
    private string _soNumber;
    private ObservableCollection<BrandDto> _brands;
    private ObservableCollection<BrandDto> _selectedBrands;
    private ObservableCollection<NameDescriptionDto> _categories;
    private ObservableCollection<NameDescriptionDto> _selectedCategories;

    public bool SelectAll => _selectAll;

    public SearchItemViewModel SearchItemViewModel { get; }

    public string PONumber { get => _poNumber; set { _poNumber = value; RaisePropertyChanged(() => PONumber); } }
    public string ReferenceNumber { get => _referenceNumber; set { _referenceNumber = value; RaisePropertyChanged(() => ReferenceNumber); } }
    public string SONumber { get => _soNumber; set { _soNumber = value; RaisePropertyChanged(() => SONumber); } }
    public string BillNumber { get => _billNumber; set { _billNumber = value; RaisePropertyChanged(() => BillNumber); } }
    public DateRange BillDateRange { get => _billDateRange; set { _billDateRange = value; RaisePropertyChanged(() => BillDateRange); } }
    public VendorListDto SelectedVendor { get => _selectedVendor; set { _selectedVendor = value; RaisePropertyChanged(() => SelectedVendor); } }
    public string DescriptionMemo { get => _descriptionMemo; set { _descriptionMemo = value; RaisePropertyChanged(() => DescriptionMemo); } }
    public ObservableRangeCollection<VendorListDto> Vendors { get => _vendors; set { _vendors = value; RaisePropertyChanged(() => Vendors); } }

    public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set { _warehouses = value; RaisePropertyChanged(() => Warehouses); } }
    public WarehouseDto SelectedWarehouse { get => _selectedWarehouse; set { _selectedWarehouse = value; RaisePropertyChanged(() => SelectedWarehouse); } }
    public ObservableCollection<BrandDto> Brands { get => _brands; set { _brands = value; RaisePropertyChanged(() => Brands); } }
    public ObservableCollection<NameDescriptionDto> Categories { get => _categories; set { _categories = value; RaisePropertyChanged(() => Categories); } }
    public ObservableCollection<BrandDto> SelectedBrands { get => _selectedBrands; set { _selectedBrands = value; RaisePropertyChanged(() => SelectedBrands); } }
    public ObservableCollection<NameDescriptionDto> SelectedCategories { get => _selectedCategories; set { _selectedCategories = value; RaisePropertyChanged(() => SelectedCategories); } }
    public bool UseBrands { get; set; }
    public bool UseCategories { get; set; }

    /// <summary>
    /// Stored in the shared user settings object, so the choice outlives this view model.
    /// </summary>
    public bool ViewAll
    {
        get => _userSettings.ViewAll;
        set => this.SetProperty(() => ViewAll, () => _userSettings.ViewAll, _userSettings, value);
    }

    public override string NoItemsMessage => Resources.Dictionary.l_ordersNotFound;
    /// <summary>
    /// Page size for each search request.
    /// </summary>
    protected override long Take => 100;


    private readonly VendorService _vendorService;
    private readonly BrandService _brandService;
    private readonly CategoryService _categoryService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly UserSettings _userSettings;
    private readonly WarehouseService _warehouseService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private WeakReferenceEx<BaseViewModel> _parentViewModel;
    private string _descriptionMemo;


    public LandedCostAddBillListViewModel(LandedCostService landedCostService, NavigationManager navigationManager,
        VendorService vendorService, Messenger messenger, ViewParams viewParams, SearchItemViewModel searchItemViewModel,
        BrandService brandService, CategoryService categoryService, CompanySettingsProvider companySettingsProvider,
        ITransactionNavigationHelper transactionNavigationHelper, UserSettings userSettings,
        WarehouseService warehouseService)
        : base(viewParams, landedCostService, navigationManager, messenger)
    {
        _vendorService = vendorService;
        _brandService = brandService;
        _categoryService = categoryService;
        _companySettingsProvider = companySettingsProvider;
        _transactionNavigationHelper = transactionNavigationHelper;
        _userSettings = userSettings;
        _warehouseService = warehouseService;

        // IsNotNeedRefresh is set before and after attaching the parent, so it ends up true
        // whatever the ParentViewModel setter does.
        SearchItemViewModel = searchItemViewModel;
        SearchItemViewModel.IsNotNeedRefresh = true;
        SearchItemViewModel.ParentViewModel = this;
        SearchItemViewModel.IsNotNeedRefresh = true;
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand =>
        GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

    public DelegateCommand OpenBillOrderCommand => GetCommand<DelegateCommand, long?>(() => OpenBillOrderCommand, OpenBillOrder);

    public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand =>
        GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehouses);

    public BaseViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<BaseViewModel>(value);
    }

    /// <summary>
    /// Select is lazy: each enumeration of the result resolves new item view models and starts
    /// their Initialize again without awaiting it.
    /// </summary>
    protected override IEnumerable<LandedCostAddBillListItemViewModel> MapSearchResultToItems(
        IEnumerable<LandedCostBillOrderListItemDto> items)
    {
        return items.Select(x =>
        {
            var itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<LandedCostAddBillListItemViewModel>();
            itemViewModel.ParentViewModel = this;
            itemViewModel.Model = x;

            itemViewModel.Initialize().Forget();

            return itemViewModel;
        });
    }

    /// <summary>
    /// UseBrands and UseCategories are plain auto-properties, so their change notifications are
    /// raised here by hand. The brand and category lists are loaded only when the matching company
    /// setting is on; otherwise they stay null.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        var settings = await _companySettingsProvider.Get();

        UseBrands = settings.VendorUseBrands;
        RaisePropertyChanged(() => UseBrands);

        UseCategories = settings.VendorUseCategories;
        RaisePropertyChanged(() => UseCategories);

        if (UseBrands)
        {
            var brands = await _brandService.GetAll();
            Brands = new ObservableCollection<BrandDto>(brands);
        }

        if (UseCategories)
        {
            var categories = await _categoryService.GetAll(false, false);
            Categories = new ObservableCollection<NameDescriptionDto>(categories);
        }

        return true;
    }

    /// <summary>
    /// Empty selections become null ids. Brand and category entries without an Id are dropped, and
    /// a null selection collection leaves the id list null.
    /// </summary>
    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        Filter.BillNumber = BillNumber;
        Filter.ItemId = SearchItemViewModel.SelectedItem?.Id;
        Filter.PONumber = PONumber;
        Filter.SONumber = SONumber;
        Filter.VendorId = SelectedVendor?.Id;
        Filter.BrandIds = SelectedBrands?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
        Filter.CategoryIds = SelectedCategories?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
        Filter.WarehouseId = SelectedWarehouse?.Id;
        Filter.ReferenceNumber = ReferenceNumber;
        Filter.ViewAll = ViewAll;
        Filter.DescriptionMemo = DescriptionMemo;

        // A missing or empty range clears both bounds, so an earlier range does not linger in the
        // reused Filter.
        if (BillDateRange == null || BillDateRange.IsEmpty)
        {
            Filter.BillDateFrom = null;
            Filter.BillDateTo = null;
        }
        else
        {
            Filter.BillDateFrom = BillDateRange.StartDate;
            Filter.BillDateTo = BillDateRange.EndDate;
        }
    }

    /// <summary>
    /// Selected brands and categories are reset to empty collections rather than null. SelectAll is
    /// cleared before the search, which is started with true.
    /// </summary>
    protected override async Task ClearFilter()
    {
        SearchItemViewModel.Clear();
        PONumber = null;
        BillNumber = null;
        BillDateRange = null;
        SelectedVendor = null;
        SONumber = null;
        SelectedBrands = new ObservableCollection<BrandDto>();
        SelectedCategories = new ObservableCollection<NameDescriptionDto>();
        SelectedWarehouse = null;
        ReferenceNumber = null;
        DescriptionMemo = null;
        _selectAll = false;
        RaisePropertyChanged(nameof(SelectAll));
        await Search(true);
    }

    protected override Task<bool> InitColumnPicker()
    {
        return Task.FromResult(true);
    }

    /// <summary>
    /// Both the delete request and the deleted notice rerun the search, whichever one arrives.
    /// </summary>
    protected override void AttachEvents()
    {
        base.AttachEvents();

        Messenger.Register<long>(EventMessageTypes.DeleteBill, DeletedBill, this);
        Messenger.Register<long>(EventMessageTypes.BillDeleted, DeletedBill, this);
    }

    /// <summary>
    /// Detaches the item search from this instance before base teardown.
    /// </summary>
    protected override void DestroyInternal()
    {
        SearchItemViewModel.ParentViewModel = null;
        base.DestroyInternal();
    }

    /// <summary>
    /// SelectAll is recomputed only on a fresh load, not when a page is appended. It is true only
    /// when rows exist and every one is selected, so an empty result gives false. The parent is
    /// told to refresh its command state in both cases.
    /// </summary>
    protected override async Task ActionAfterLoad(bool concat)
    {
        await base.ActionAfterLoad(concat);

        if (!concat)
        {
            _selectAll = Items.All(x => x.Selected) && Items.Count > 0;
            RaisePropertyChanged(() => SelectAll);
        }

        ParentViewModel?.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// The bill id is not used; the whole list is searched again.
    /// </summary>
    private void DeletedBill(long id)
    {
        Search().Forget();
    }

    /// <summary>
    /// Only active vendors are searched. Skip 0 replaces the list and any other Skip appends;
    /// returns true when the page had items.
    /// </summary>
    private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
    {
        var items = await _vendorService.SearchVendors(
            VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), ActiveState.Active));

        if (filter.Skip == 0)
        {
            Vendors = new ObservableRangeCollection<VendorListDto>(items);
        }
        else
        {
            Vendors.AddRange(items);
        }

        return items.Any();
    }

    /// <summary>
    /// A null id does nothing.
    /// </summary>
    private void OpenBillOrder(long? billId)
    {
        if (!billId.HasValue)
            return;

        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Bill, billId.Value);
    }

    /// <summary>
    /// ToArray materializes the results once, so AddRange and Any do not enumerate the service
    /// result twice.
    /// </summary>
    private async Task<bool> SearchWarehouses(SearchFilterModel filter)
    {
        var items = (await _warehouseService.Search(filter.GetNameFilter())).ToArray();

        if (filter.Skip == 0)
        {
            Warehouses = new ObservableRangeCollection<WarehouseDto>(items);
        }
        else
        {
            Warehouses.AddRange(items);
        }

        return items.Any();
    }
}
