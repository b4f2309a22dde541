/*
 * Drives a bulk price editing screen for items. It collects many item filters, copies them into
 * the shared Filter through ApplySearchParams and FillFilter, and turns each returned DTO into an
 * editable row view model. InitializeInternal loads lookup lists and price levels concurrently,
 * then calls ClearFilter to reset every filter and run the first search. Edited rows are
 * validated, their values are copied back into their DTOs, and the changed ones are sent to
 * ItemService in one call. An Excel upload replaces the rows and keeps later searches limited to
 * the uploaded item IDs until a non-external refresh clears them, while the bulk pricing commands
 * hand a filter copy to other screens through ViewParams.
 */
using MireDex.Client.Commands;
using OMS.Models.Shared.Filter;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.ECommerce.Models.Channel;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Filter.Item;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Item.Pricing;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models.ExcelModels;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Excel;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Item.Pricing.Model;
using System.Collections.ObjectModel;
using System.IO;

namespace OMS.ViewModels.Item.Pricing;

/// <summary>
/// The three type arguments are the DTO the search returns, the filter sent with each search, and
/// the row view model that MapSearchResultToItems builds from each DTO.
/// </summary>
public class BulkPriceUpdateViewModel : ListViewModel<BulkPriceUpdateItemDto, BulkPriceUpdateFilter, BulkPriceUpdateItemViewModel>
{
    private readonly VendorService _vendorService;
    private readonly DepartmentService _departmentService;
    private readonly BrandService _brandService;
    private readonly CategoryService _categoryService;
    private readonly ItemClassService _itemClassService;
    private readonly ECommerceChannelService _eCommerceChannelService;
    private readonly WarehouseService _warehouseService;
    private readonly CustomerService _customerService;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly ItemService _itemService;
    private readonly DialogHelper _dialogHelper;
    private readonly IExcelHelper _excelHelper;
    private readonly MessageDialog _messageDialog;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly SecurityManager _securityManager;
    private readonly DynamicDictionaryService _dynamicDictionaryService;

    // Fields
    private IList<BusinessObjectType?> _sourceTypes;
    /// <summary>
    /// Written only by CheckSelectAll. When it is true, UpdateItemsAsync treats every row as a
    /// candidate instead of only the ticked rows.
    /// </summary>
    private bool _selectAll;
    private string _name;
    private string _description;
    private ObservableRangeCollection<CustomerShortDto> _customers;
    private CustomerShortDto _selectedCustomer;
    private ObservableRangeCollection<VendorListDto> _vendors;
    private VendorListDto _selectedVendor;
    private string _barcode;
    /// <summary>
    /// Reset to PriceLevelA by ClearFilter and sent as filter.PriceLevel together with PriceFrom
    /// and PriceTo.
    /// </summary>
    private PriceLevelType _priceLevel;
    private PriceLevelDto[] _priceLevels;
    private decimal? _priceFrom;
    private decimal? _priceTo;
    private ObservableRangeCollection<NameDto> _departments;
    private NameDto _selectedDepartment;
    private ObservableCollection<BrandDto> _brands;
    private ObservableCollection<BrandDto> _selectedBrands;
    private ObservableCollection<NameDescriptionDto> _categories;
    private ObservableCollection<NameDescriptionDto> _selectedCategories;
    private ObservableCollection<NameDescriptionDto> _itemClasses;
    private ObservableCollection<NameDescriptionDto> _selectedItemClasses;
    private ObservableRangeCollection<ECommerceChannelListItemDto> _eCommerceChannels;
    private ObservableRangeCollection<ECommerceChannelListItemDto> _selectedECommerceChannels;
    private WarehouseDto _selectedWarehouse;
    private ObservableRangeCollection<WarehouseDto> _warehouses;
    private DateRange _lastPriceUpdateIncludeDateRange;
    private DateRange _lastPriceUpdateExcludeDateRange;
    private BusinessObjectType? _selectedSourceType;
    private string _sourceNumber;
    private ObservableRangeCollection<DynamicDictionaryItemDto> _sizes;
    /// <summary>
    /// Replaced with an empty list by ClearFilter. FillFilter turns it into filter.SizeIds, and it
    /// can hold the "No Size" entry with Id -1 that LoadDynamicDictionaries adds.
    /// </summary>
    private List<DynamicDictionaryItemDto> _selectedSizes;
    private bool _includeAllSizes;
    private string _sizeDictionaryName;
    private bool _showSizeDictionary;
    private ObservableRangeCollection<DynamicDictionaryItemDto> _colors;
    private List<DynamicDictionaryItemDto> _selectedColors;
    private bool _includeAllColors;
    private string _colorDictionaryName;
    private bool _showColorDictionary;
    private NameDescriptionDto _selectedItemSet;
    private ObservableRangeCollection<NameDescriptionDto> _itemSets;

    private readonly PriceLevelService _priceLevelService;
    /// <summary>
    /// Holds all sixteen level types listed in InitializeInternal, with missing ones filled in.
    /// GetPriceLevelName reads names from it, and it stays null until the price levels have loaded.
    /// </summary>
    private PriceLevelDto[] _allPriceLevels;
    /// <summary>
    /// Holds only levels A, B and C. ClearFilter assigns this narrower set to PriceLevels, so after
    /// a reset the selector shows these three, not the full list.
    /// </summary>
    private PriceLevelDto[] _defaultPriceLevels;
    private WarehouseDto _defaultWarehouse;

    /// <summary>
    /// Returns one level per requested type, in the order the types are passed. Each level is taken
    /// from source when present, otherwise made up with the enum description as its name. For
    /// example, if source has A and C and the types are A, B, C, the result is [A from source, new
    /// B, C from source].
    /// </summary>
    private PriceLevelDto[] BuildPriceLevels(IList<PriceLevelDto> source, params PriceLevelType[] types)
    {
        return types.Select(type =>
        {
            // A null source gives no match for any type, so every returned level is made up. When
            // source has duplicates of a type, the first one wins.
            var level = source?.FirstOrDefault(x => x.Type == type);
            if (level == null)
            {
                level = new PriceLevelDto();
                level.Type = type;
                level.Name = type.GetEnumDescription();
            }

            return level;
        }).ToArray();
    }

    // Commands
    public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorsByNameCommand, SearchVendorByName);

    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByName);

    public AsyncDelegateCommand<SearchFilterModel> SearchDepartmentsByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchDepartmentsByNameCommand, SearchDepartmentsByName);

    public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehouseByNameCommand, SearchWarehouses);

    public AsyncDelegateCommand<SearchFilterModel> SearchItemSetsCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchItemSetsCommand, SearchItemSets);

    public DelegateCommand BulkItemPricingCommand =>
        GetCommand<DelegateCommand>(() => BulkItemPricingCommand, BulkItemPricing);

    public DelegateCommand BulkCustomerPricingCommand =>
        GetCommand<DelegateCommand>(() => BulkCustomerPricingCommand, BulkCustomerPricing);

    public DelegateCommand UpdateItemsCommand =>
        GetCommand<DelegateCommand>(() => UpdateItemsCommand, () => UpdateItemsAsync().Forget(), CanUpdateItemsAsync);

    public DelegateCommand UpdateAndExportListCommand =>
        GetCommand<DelegateCommand>(() => UpdateAndExportListCommand, () => UpdateAndExportListAsync().Forget(), CanUpdateItemsAsync);

    public DelegateCommand ClearDiscountCommand =>
        GetCommand<DelegateCommand>(() => ClearDiscountCommand, ClearDiscount, CanClearDiscount);

    public DelegateCommand RemoveCommand =>
        GetCommand<DelegateCommand>(() => RemoveCommand, Remove, CanRemove);

    public DelegateCommand UploadFileCommand =>
        GetCommand<DelegateCommand>(() => UploadFileCommand, () => UploadFileAsync().Forget());

    public DelegateCommand OpenItemPriceSettingsCommand =>
        GetCommand<DelegateCommand, BulkPriceUpdateItemViewModel>(() => OpenItemPriceSettingsCommand, OpenItemPriceSettings);


    //Properties
    public bool SelectAll => _selectAll;

    public string Name => _name;

    public string Description => _description;

    public ObservableRangeCollection<CustomerShortDto> Customers
    {
        get => _customers;
        set
        {
            _customers = value;
            RaisePropertyChanged(() => Customers);
        }
    }

    public CustomerShortDto SelectedCustomer { get => _selectedCustomer; set { _selectedCustomer = value; RaisePropertyChanged(() => SelectedCustomer); } }

    public ObservableRangeCollection<VendorListDto> Vendors
    {
        get => _vendors;
        set
        {
            _vendors = value;
            RaisePropertyChanged(() => Vendors);
        }
    }

    public VendorListDto SelectedVendor { get => _selectedVendor; set { _selectedVendor = value; RaisePropertyChanged(() => SelectedVendor); } }

    public string Barcode => _barcode;

    public PriceLevelType PriceLevel => _priceLevel;

    public PriceLevelDto[] PriceLevels
    {
        get => _priceLevels;
        set
        {
            _priceLevels = value;
            RaisePropertyChanged(() => PriceLevels);
        }
    }

    public string PriceLevelNameA => GetPriceLevelName(PriceLevelType.PriceLevelA);

    public string PriceLevelNameB => GetPriceLevelName(PriceLevelType.PriceLevelB);

    public string PriceLevelNameC => GetPriceLevelName(PriceLevelType.PriceLevelC);

    private string GetPriceLevelName(PriceLevelType type)
    {
        // Falls back to the enum description before the price levels load, or when the loaded
        // level has no name.
        return _allPriceLevels?.FirstOrDefault(x => x.Type == type)?.Name ?? type.GetEnumDescription();
    }

    public decimal? PriceFrom => _priceFrom;

    public decimal? PriceTo => _priceTo;

    public ObservableRangeCollection<NameDto> Departments
    {
        get => _departments;
        set
        {
            _departments = value;
            RaisePropertyChanged(() => Departments);
        }
    }

    public NameDto SelectedDepartment { get => _selectedDepartment; set { _selectedDepartment = value; RaisePropertyChanged(() => SelectedDepartment); } }

    public ObservableCollection<BrandDto> Brands => _brands;

    public ObservableCollection<BrandDto> SelectedBrands => _selectedBrands;

    public ObservableCollection<NameDescriptionDto> Categories => _categories;

    public ObservableCollection<NameDescriptionDto> SelectedCategories => _selectedCategories;

    public ObservableCollection<NameDescriptionDto> ItemClasses => _itemClasses;

    public ObservableCollection<NameDescriptionDto> SelectedItemClasses => _selectedItemClasses;

    public ObservableRangeCollection<ECommerceChannelListItemDto> ECommerceChannels => _eCommerceChannels;

    public ObservableRangeCollection<ECommerceChannelListItemDto> SelectedECommerceChannels => _selectedECommerceChannels;

    public WarehouseDto SelectedWarehouse { get => _selectedWarehouse; set { _selectedWarehouse = value; RaisePropertyChanged(() => SelectedWarehouse); } }

    public ObservableRangeCollection<WarehouseDto> Warehouses
    {
        get => _warehouses;
        set
        {
            _warehouses = value;
            RaisePropertyChanged(() => Warehouses);
        }
    }

    public DateRange LastPriceUpdateIncludeDateRange => _lastPriceUpdateIncludeDateRange;

    public DateRange LastPriceUpdateExcludeDateRange => _lastPriceUpdateExcludeDateRange;

    public IList<BusinessObjectType?> SourceTypes => _sourceTypes;

    public BusinessObjectType? SelectedSourceType
    {
        get => _selectedSourceType;
        set
        {
            _selectedSourceType = value;
            RaisePropertyChanged(() => SelectedSourceType);
        }
    }

    public string SourceNumber
    {
        get => _sourceNumber;
        set
        {
            _sourceNumber = value;
            RaisePropertyChanged(() => SourceNumber);
        }
    }

    public ObservableRangeCollection<DynamicDictionaryItemDto> Sizes
    {
        get => _sizes;
        set
        {
            _sizes = value;
            RaisePropertyChanged(() => Sizes);
        }
    }

    public List<DynamicDictionaryItemDto> SelectedSizes
    {
        get => _selectedSizes;
        set
        {
            _selectedSizes = value;
            RaisePropertyChanged(() => SelectedSizes);
        }
    }

    public bool IncludeAllSizes => _includeAllSizes;

    public string SizeDictionaryName
    {
        get => _sizeDictionaryName;
        set
        {
            _sizeDictionaryName = value;
            RaisePropertyChanged(() => SizeDictionaryName);
        }
    }

    public bool ShowSizeDictionary
    {
        get => _showSizeDictionary;
        set
        {
            _showSizeDictionary = value;
            RaisePropertyChanged(() => ShowSizeDictionary);
        }
    }

    public ObservableRangeCollection<DynamicDictionaryItemDto> Colors
    {
        get => _colors;
        set
        {
            _colors = value;
            RaisePropertyChanged(() => Colors);
        }
    }

    public List<DynamicDictionaryItemDto> SelectedColors
    {
        get => _selectedColors;
        set
        {
            _selectedColors = value;
            RaisePropertyChanged(() => SelectedColors);
        }
    }

    public bool IncludeAllColors => _includeAllColors;

    public string ColorDictionaryName
    {
        get => _colorDictionaryName;
        set
        {
            _colorDictionaryName = value;
            RaisePropertyChanged(() => ColorDictionaryName);
        }
    }

    public bool ShowColorDictionary
    {
        get => _showColorDictionary;
        set
        {
            _showColorDictionary = value;
            RaisePropertyChanged(() => ShowColorDictionary);
        }
    }

    /// <summary>
    /// The item IDs from the last Excel upload. FillFilter copies them into filter.Ids, so searches
    /// and filter copies stay limited to them while they are set. ClearFilter and every refresh
    /// whose externalRefresh flag is false set them back to null.
    /// </summary>
    public IList<long> UploadedIds { get; set; }

    protected override long Take => 70;
    public bool ShowCustomerDisplayName { get; set; }

    /// <summary>
    /// Loaded once during InitializeInternal from the user's default warehouse and announced by a
    /// property change once it arrives.
    /// </summary>
    public WarehouseDto DefaultWarehouse => _defaultWarehouse;

    public NameDescriptionDto SelectedItemSet { get => _selectedItemSet; set { _selectedItemSet = value; RaisePropertyChanged(() => SelectedItemSet); } }

    public ObservableRangeCollection<NameDescriptionDto> ItemSets
    {
        get => _itemSets;
        set
        {
            _itemSets = value;
            RaisePropertyChanged(() => ItemSets);
        }
    }


    //Constructor
    public BulkPriceUpdateViewModel(ViewParams viewParams, ItemService itemService, NavigationManager navigationManager, Messenger messenger,
        VendorService vendorService, DepartmentService departmentService, BrandService brandService, CategoryService categoryService,
        ItemClassService itemClassService, ECommerceChannelService eCommerceChannelService, WarehouseService warehouseService,
        CustomerService customerService, NavigationExplorer navigationExplorer, DialogHelper dialogHelper, IExcelHelper excelHelper,
        MessageDialog messageDialog, CompanySettingsProvider companySettingsProvider, SecurityManager securityManager,
        DynamicDictionaryService dynamicDictionaryService, PriceLevelService priceLevelService, ColumnSelectorViewModel columnSelector)
        : base(viewParams, itemService, navigationManager, messenger)
    {
        ColumnSelector = columnSelector;
        _itemService = itemService;
        _vendorService = vendorService;
        _departmentService = departmentService;
        _brandService = brandService;
        _categoryService = categoryService;
        _itemClassService = itemClassService;
        _eCommerceChannelService = eCommerceChannelService;
        _warehouseService = warehouseService;
        _customerService = customerService;
        _navigationExplorer = navigationExplorer;
        _dialogHelper = dialogHelper;
        _excelHelper = excelHelper;
        _messageDialog = messageDialog;
        _companySettingsProvider = companySettingsProvider;
        _securityManager = securityManager;
        _dynamicDictionaryService = dynamicDictionaryService;
        _priceLevelService = priceLevelService;
    }

    public BulkPriceUpdateParamsModel Params { get; set; }

    /// <summary>
    /// Only asks every command to re-check its CanExecute, so the Update buttons follow row edits
    /// and selection changes.
    /// </summary>
    public void AddOrRemoveEditedOrNewItem(BulkPriceUpdateItemViewModel viewModel)
    {
        RaiseCanExecuteChanged();
    }

    public void CheckSelectAll()
    {
        // All returns true on an empty sequence, so SelectAll turns true when there are no rows.
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
    }

    protected override void InitViewParamsInternal()
    {
        // A caller can pre-set the source type and number through the "InputFilterParams" entry.
        // Nothing is set unless SourceType is present.
        if (ViewParams.HasValue<BulkPriceUpdateParamsModel>("InputFilterParams"))
        {
            Params = ViewParams.Get<BulkPriceUpdateParamsModel>("InputFilterParams");

            if (Params?.SourceType != null)
            {
                // Picks the matching entry from SourceTypes so the bound selector shows it. The
                // result is null if the value is not in the list.
                SelectedSourceType = SourceTypes.FirstOrDefault(x => x == Params.SourceType);
                SourceNumber = Params.SourceNumber;
            }
            
        }
    }
    
    protected override async Task<bool> InitializeInternal()
    {
        // These five lookups start without being awaited, so they run while company settings and
        // price levels are awaited one after the other below.
        Task<IList<BrandDto>> brand = _brandService.Search(new BrandsFilter() {IncludeSelect = true});
        Task<IList<CategoryDto>> category = _categoryService.Search(new CategoriesFilter() { IncludeSelect = true});
        Task<IList<ItemClassDto>> itemClass = _itemClassService.Search(new ItemClassesFilter() { IncludeSelect = true});
        Task loadItemSets = SearchItemSets(new SearchFilterModel());
        Task<IList<ECommerceChannelListItemDto>> eCommerce = _eCommerceChannelService.Search(new SearchFilterModel() { IncludeSelect = true});
        CompanySettingsDto companySettings = await _companySettingsProvider.GetCompanySettings();
        // A missing setting counts as false. The value is passed to every customer search to
        // choose between display names and plain names.
        ShowCustomerDisplayName = companySettings.ShowCustomerDisplayName ?? false;
        IList<PriceLevelDto> priceLevels = await _priceLevelService.GetAllAsync();
        // The full level set is built before _defaultPriceLevels, and both come from the same
        // fetched list, so names match between them.
        _allPriceLevels = BuildPriceLevels(priceLevels, PriceLevelType.PriceLevelA, PriceLevelType.PriceLevelB, PriceLevelType.PriceLevelC, PriceLevelType.Retail, PriceLevelType.Wholesale, PriceLevelType.Host, PriceLevelType.First,
            PriceLevelType.ListCost, PriceLevelType.LastCost, PriceLevelType.AverageCost, PriceLevelType.Novelty, PriceLevelType.Web, PriceLevelType.Freight, PriceLevelType.Duty, PriceLevelType.Landed, PriceLevelType.Fixed);
        _defaultPriceLevels = BuildPriceLevels(priceLevels, PriceLevelType.PriceLevelA, PriceLevelType.PriceLevelB, PriceLevelType.PriceLevelC);
        // After WhenAll, reading .Result on these tasks below returns at once and does not block.
        await Task.WhenAll(brand, category, itemClass, loadItemSets, eCommerce);
        // Not awaited: the size and color lists can fill in after initialization has returned.
        LoadDynamicDictionaries().Forget();
        // Started before the lookup collections are built and awaited only after them, so the
        // warehouse request overlaps that work.
        var warehouseTask = _warehouseService.GetDefaultByUser();
        _brands = new ObservableCollection<BrandDto>(brand.Result);
        _categories = new ObservableCollection<NameDescriptionDto>(category.Result);
        _itemClasses = new ObservableCollection<NameDescriptionDto>(itemClass.Result);
        _eCommerceChannels = new ObservableRangeCollection<ECommerceChannelListItemDto>(eCommerce.Result);
        // An empty array stands in if the levels are null. This value is short-lived, because
        // ClearFilter below replaces PriceLevels with the A/B/C defaults.
        _priceLevels = _allPriceLevels ?? new PriceLevelDto[0];
        _defaultWarehouse = await warehouseTask;
        RaisePropertyChanged(() => DefaultWarehouse);
        ((IAsyncLoadableViewModel)_customerService).InitializationTask.Observe(t => SearchCustomersByNameCommand.Execute(new SearchFilterModel()), OnInitializationFaulted);
        // Runs ClearFilter without awaiting it, so the first search can still be running when this
        // method continues to the base initialization.
        OnClearFilterExecute();
        _sourceTypes = Enum.GetValues(typeof(BusinessObjectType)).Cast<BusinessObjectType?>().ToList();
        return await base.InitializeInternal();
    }

    protected override IEnumerable<BulkPriceUpdateItemViewModel> MapSearchResultToItems(IEnumerable<BulkPriceUpdateItemDto> items)
    {
        var result = new List<BulkPriceUpdateItemViewModel>();
        foreach (BulkPriceUpdateItemDto item in items)
        {
            // Each row is resolved through Initialize, then given a reference back to this list
            // and the original DTO as Model.
            BulkPriceUpdateItemViewModel viewModel = Initialize<BulkPriceUpdateItemViewModel>();
            viewModel.ParentViewModel = this;
            viewModel.Id = item.Id;
            viewModel.Model = item;
            // The prices are copied into the row's editable properties, while Model keeps the DTO.
            // UpdateItemsAsync later copies the edited values back into Model before sending it.
            viewModel.ListCost = item.ListCost;
            viewModel.DiscountPrice = item.DiscountPrice;
            viewModel.PriceA = item.SellingPriceA;
            viewModel.PriceB = item.SellingPriceB;
            viewModel.PriceC = item.SellingPriceC;
            // Lets the row set up its own price level data from the same DTO, after the fixed
            // A/B/C prices are assigned.
            viewModel.InitPriceLevels(item);
            result.Add(viewModel);
        }
        return result;
    }

    protected override void AttachEvents()
    {
        base.AttachEvents();
        // When company settings are saved elsewhere, the list refreshes as an external refresh.
        // That keeps UploadedIds in place, because RefreshDataInternal clears them only when the
        // refresh is not external.
        Messenger.Register<CompanySettingsDto>(OMS.Utils.Helpers.Messenger.EventMessageTypes.CompanySettingsSaved, (obj) => ExternalRefreshData(), this);
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();
        // Pairs with the registration in AttachEvents and uses this instance as the recipient key,
        // so a destroyed screen no longer refreshes on the settings message.
        Messenger.Unregister(OMS.Utils.Helpers.Messenger.EventMessageTypes.CompanySettingsSaved, this);
    }

    protected override void ApplySearchParams()
    {
        // Writes the current screen state into the shared Filter that the base list searches with.
        FillFilter(Filter);
    }

    protected override async Task ClearFilter()
    {
        // Checked before clearing: when a customer was selected, the "Customer Price" column
        // depended on it, so the column selector must be refreshed after the reset.
        bool isSelected = _selectedCustomer != null;
        _name = null;
        _description = null;
        _selectedCustomer = null;
        _selectedVendor = null;
        _barcode = null;
        // Goes through the property setter so the selector rebinds to the three default levels.
        // Most other fields are set directly and announced at once by RaisePropertiesChanged
        // below.
        PriceLevels = _defaultPriceLevels;
        _priceLevel = PriceLevelType.PriceLevelA;
        _priceFrom = null;
        _priceTo = null;
        _selectedDepartment = null;
        _selectedBrands = new ObservableCollection<BrandDto>();
        _selectedCategories = new ObservableCollection<NameDescriptionDto>();
        _selectedItemClasses = new ObservableCollection<NameDescriptionDto>();
        _selectedECommerceChannels = new ObservableRangeCollection<ECommerceChannelListItemDto>();
        _selectedWarehouse = null;
        _lastPriceUpdateIncludeDateRange = null;
        _lastPriceUpdateExcludeDateRange = null;
        _selectedSourceType = null;
        _sourceNumber = null;
        UploadedIds = null;
        // New empty lists rather than null, because FillFilter calls NotEmptyList on these without
        // a null check.
        SelectedSizes = new List<DynamicDictionaryItemDto>();
        SelectedColors = new List<DynamicDictionaryItemDto>();
        _includeAllColors = false;
        _includeAllSizes = false;
        _selectedItemSet = null;
        RaisePropertiesChanged();

        if (isSelected)
        {
            ColumnSelector.Refresh();
        }

        // The search runs only after every field is reset, so it sees no stale filter values.
        await RefreshData();
    }

    protected override async Task<bool> InitColumnPicker()
    {
        var allItems = new List<ColumnSelectorItemViewModel>();

        ColumnSelectorItemViewModel colName = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colName.Map("Name", true);
        allItems.Add(colName);

        ColumnSelectorItemViewModel colDescription = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colDescription.Map("Description", true);
        allItems.Add(colDescription);

        ColumnSelectorItemViewModel colListCost = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colListCost.Map("List Cost", true);
        allItems.Add(colListCost);

        ColumnSelectorItemViewModel colLastCost = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colLastCost.Map("Last Cost", true);
        allItems.Add(colLastCost);

        ColumnSelectorItemViewModel colAvgCost = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colAvgCost.Map("Avg Cost", true);
        allItems.Add(colAvgCost);
        
        ColumnSelectorItemViewModel colLandedCost = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colLandedCost.Map("Landed Cost", true);
        allItems.Add(colLandedCost);

        ColumnSelectorItemViewModel colTotalCost = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colTotalCost.Map("Total Cost", true);
        allItems.Add(colTotalCost);

        ColumnSelectorItemViewModel colPriceExDiscounts = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colPriceExDiscounts.Map("Price Ex Discounts", true);
        allItems.Add(colPriceExDiscounts);

        ColumnSelectorItemViewModel colPriceA = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colPriceA.Map("Price A", true);
        allItems.Add(colPriceA);

        ColumnSelectorItemViewModel colDiffPriceA = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colDiffPriceA.Map("Diff. between Total Cost & Price A", true);
        allItems.Add(colDiffPriceA);

        ColumnSelectorItemViewModel colPriceB = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colPriceB.Map("Price B", true);
        allItems.Add(colPriceB);

        ColumnSelectorItemViewModel colDiffPriceB = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colDiffPriceB.Map("Diff. between Total Cost & Price B", true);
        allItems.Add(colDiffPriceB);

        ColumnSelectorItemViewModel colPriceC = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colPriceC.Map("Price C", true);
        allItems.Add(colPriceC);

        ColumnSelectorItemViewModel colDiffPriceC = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colDiffPriceC.Map("Diff. between Total Cost & Price C", true);
        allItems.Add(colDiffPriceC);

        ColumnSelectorItemViewModel colCustomerPrice = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // The column is visible only while a customer is selected. The lambda passes the same
        // condition so it can be checked again later, which is why ClearFilter refreshes the
        // selector.
        colCustomerPrice.Map("Customer Price", SelectedCustomer?.Id != null, () => SelectedCustomer?.Id != null);
        allItems.Add(colCustomerPrice);

        ColumnSelectorItemViewModel colDateLastUpdated = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        colDateLastUpdated.Map("Date last updated", true);
        allItems.Add(colDateLastUpdated);

        // The string is the key under which this screen's column choices are stored by the column
        // selector.
        return await ColumnSelector.Init(allItems, "BulkUpdateItemPriceColumns");
    }
    
    protected override Task RefreshDataInternal(bool externalRefresh = false)
    {
        if (!externalRefresh)
        {
            // A normal refresh drops the uploaded IDs so the search covers the whole filter again.
            // An external refresh, such as the settings message, keeps them.
            UploadedIds = null;
        }

        return base.RefreshDataInternal(externalRefresh);
    }
    
    private void FillFilter(BulkPriceUpdateFilter filter)
    {
        // Copies every filter field from the screen. BulkItemPricing and BulkCustomerPricing call
        // it on a copy so the shared Filter is left as it is.
        filter.ItemName = Name;
        filter.Description = Description;
        filter.CustomerId = SelectedCustomer?.Id;
        filter.VendorId = SelectedVendor?.Id;
        filter.Barcode = Barcode;
        filter.PriceLevel = PriceLevel;
        filter.PriceFrom = PriceFrom;
        filter.PriceTo = PriceTo;
        filter.DepartmentId = SelectedDepartment?.Id;
        // Entries without an Id are skipped. A null selection collection gives a null list, not an
        // empty one.
        filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        filter.ItemClassIds = SelectedItemClasses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        // Always cleared: no dimension filter is offered on this screen.
        filter.DimensionId = null;
        filter.ChannelIds = SelectedECommerceChannels?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        filter.WarehouseId = SelectedWarehouse?.Id;
        filter.LastPriceUpdateIncludeFrom = LastPriceUpdateIncludeDateRange?.StartDate;
        filter.LastPriceUpdateIncludeTo = LastPriceUpdateIncludeDateRange?.EndDate;
        filter.LastPriceUpdateExcludeFrom = LastPriceUpdateExcludeDateRange?.StartDate;
        filter.LastPriceUpdateExcludeTo = LastPriceUpdateExcludeDateRange?.EndDate;
        filter.SourceType = SelectedSourceType;
        filter.SourceNumber = SourceNumber;
        // A non-null value limits the search to the uploaded items, on top of the other criteria.
        filter.Ids = UploadedIds;
        filter.PriceLevel = PriceLevel;
        filter.SizeIds = SelectedSizes.NotEmptyList(x => x.Id);
        filter.IncludeAllSizes = IncludeAllSizes;
        filter.ColorIds = SelectedColors.NotEmptyList(x => x.Id);
        filter.IncludeAllColors = IncludeAllColors;
        filter.ItemSetId = SelectedItemSet?.Id;
    }
    #region Async
    
    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        var items = await _customerService.SearchCustomersByName(filter, true, returnCustomerDisplayName: ShowCustomerDisplayName);

        // A Skip of zero starts a new result set and replaces the collection, so the binding gets
        // a new instance. Any later page is appended to the existing one.
        if (filter.Skip == 0)
        {
            Customers = new ObservableRangeCollection<CustomerShortDto>(items);
        }
        else
        {
            Customers.AddRange(items);
        }
        // Returns whether this page had any customers, so a caller can tell when an empty page has
        // been reached.
        return items.Any();
    }
    
    private async Task<bool> SearchVendorByName(SearchFilterModel filter)
    {
        // Only active vendors are offered. The typed search text goes into the Name field, while
        // paging and ordering are passed through unchanged.
        var vendors = (await _vendorService.Search(new VendorFilter()
        {
            OrderBy = filter.OrderBy,
            OrderDirection = filter.OrderDirection,
            Query = filter.Query,
            Skip = filter.Skip,
            Take = filter.Take,
            Name = filter.Search,
            ActiveState = ActiveState.Active
        })).ToList();
        
        if (filter.Skip == 0)
        {
            Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
        }
        else
        {
            Vendors.AddRange(vendors);
        }

        return vendors.Count > 0;
    }
    
    private async Task<bool> SearchDepartmentsByName(SearchFilterModel filter)
    {
        // Only the search text and paging are forwarded; any ordering or Query on the incoming
        // filter is dropped.
        var clientFilter = new SearchFilterModel
        {
            Search = filter.Search,
            Skip = filter.Skip,
            Take = filter.Take
        };
        var departments = (await _departmentService.Search(clientFilter)).ToList();

        if (filter.Skip == 0)
        {
            Departments = new ObservableRangeCollection<NameDto>(departments);
        }
        else
        {
            Departments.AddRange(departments);
        }

        return departments.Count > 0;
    }
    
    private async Task<bool> SearchWarehouses(SearchFilterModel filter)
    {
        // GetNameFilter turns the incoming search into the warehouse service's filter. Paging
        // follows the same replace-or-append rule as the other searches.
        var result = (await _warehouseService.Search(filter.GetNameFilter())).ToList();
        if (filter.Skip == 0)
        {
            Warehouses = new ObservableRangeCollection<WarehouseDto>(result);
        }
        else
        {
            Warehouses.AddRange(result);
        }
        return result.Count > 0;
    }
    #endregion

    #region Commands
    private void BulkItemPricing()
    {
        // Works on a copy, so navigating away does not change the shared Filter used by this
        // screen's own searches.
        var filter = Filter.Copy();
        FillFilter(filter);
        // When rows are ticked, their IDs replace filter.Ids, including any uploaded IDs set by
        // FillFilter. With nothing ticked, the full filter, or the uploaded IDs, define the scope.
        if (Items.Any(x => x.Selected))
        {
            filter.Ids = Items.Where(x => x.Id.HasValue && x.Selected).Select(x => x.Id.Value).ToList();
        }

        // The target screen reads the filter from ViewParams under "InputModel", so it must be
        // stored before navigating.
        ViewParams["InputModel"] = filter;
        _navigationExplorer.ShowBulkPriceUpdateItemPricing();
    }

    private void BulkCustomerPricing()
    {
        var filter = Filter.Copy();
        FillFilter(filter);
        // Same selection rule as BulkItemPricing; only the target screen differs.
        if (Items.Any(x => x.Selected))
        {
            filter.Ids = Items.Where(x => x.Id.HasValue && x.Selected).Select(x => x.Id.Value).ToList();
        }

        ViewParams["InputModel"] = filter;
        _navigationExplorer.ShowBulkPriceUpdateCustomerPricing();
    }
    
    private bool CanUpdateItemsAsync()
    {
        // The candidates are the ticked rows, or all rows when nothing is ticked, and only changed
        // ones among them count. For example, with two ticked rows of which one is changed and
        // error-free, this returns true. With nothing ticked and three changed rows, one of which
        // has an error, it returns false.
        var changed = Items.Where(x => x.Selected).ToList();
        if (changed.Count == 0)
        {
            changed = Items.Where(x => x.Changed).ToList();
        }
        changed = changed.Where(x => x.Changed).ToList();
        if (changed.Count > 0)
        {
            return changed.All(x => !x.HasErrors && !x.HasUnhandledErrors);
        }
        return false;
    }

    /// <summary>
    /// The rows pass when none of them has a validation error; otherwise the errors are shown and
    /// the rows fail.
    /// </summary>
    private Task<bool> ValidateItems(IList<BulkPriceUpdateItemViewModel> items)
    {
        // Validate is run first so HasErrors reflects the current values before the rows are
        // counted.
        foreach (var item in items)
        {
            item.Validate();
        }

        var invalid = items.Where(x => x.HasErrors || x.HasUnhandledErrors).ToList();
        if (invalid.Count == 0)
        {
            return Task.FromResult(true);
        }

        // The warning gives only the count. The invalid rows show their own errors after Validate.
        _messageDialog.Show($"{invalid.Count} items have invalid prices. Correct them before updating.", MessageType.Warning);
        return Task.FromResult(false);
    }

    /// <summary>
    /// The customers could not be loaded: the reason is shown.
    /// </summary>
    private void OnInitializationFaulted(Exception exception)
    {
        // Falls back to a fixed message when no exception is supplied.
        _messageDialog.Show(exception?.Message ?? "The customers could not be loaded.", MessageType.Error);
    }

    /// <summary>
    /// Resets every filter to its default and searches again (ClearFilter).
    /// </summary>
    private void OnClearFilterExecute()
    {
        // Not awaited: any exception from ClearFilter is passed to Forget instead of the caller.
        ClearFilter().Forget();
    }

    private async Task UpdateItemsAsync()
    {
        // When SelectAll is set every row is a candidate, otherwise only ticked rows. With none
        // ticked, the changed rows are used, as in CanUpdateItemsAsync.
        var changedItems = _selectAll ? Items.ToList() : Items.Where(x => x.Selected).ToList();
        if (changedItems.Count == 0)
        {
            changedItems = Items.Where(x => x.Changed).ToList();
        }

        // Validation covers all candidates, including ticked rows that were not changed, and one
        // invalid row stops the whole update.
        if (!await ValidateItems(changedItems))
        {
            return;
        }
        
        // Only changed rows among the validated ones are sent, with their edited values copied into
        // their DTOs. The DTOs are collected before the rows are unticked.
        var prices = changedItems.Where(x => x.Changed).ToList();
        var prices1 = prices.Select(x => x.Model).ToList();
        // Nothing is sent and no message is shown when none of the candidates changed.
        if (prices.Count() == 0)
        {
                return;
        }
        foreach (var price in prices)
        {
            (price.Model.ListCost, price.Model.DiscountPrice, price.Model.SellingPriceA, price.Model.SellingPriceB, price.Model.SellingPriceC) = (price.ListCost, price.DiscountPrice, price.PriceA, price.PriceB, price.PriceC);
            (price.Model.SelectedPriceLevelSellingPrice, price.Model.SelectedPriceLevelType) = (price.SelectedPriceLevelSellingPrice, price.SelectedPriceLevelType);
            // Each row is unticked after its values are copied, so a later update does not pick up
            // the same selection again.
            price.SelectInternal(false);
        }
        // All changed DTOs go in one request. The success message is shown only after the call
        // completes without an exception.
        await _itemService.BulkUpdatePrice(prices1);
        _messageDialog.Show("Item Prices Updated Successfully", MessageType.Info);
    }
    
    private async Task UpdateAndExportListAsync()
    {
        // The update runs first. The save dialog opens afterwards whether or not the update sent
        // anything, because UpdateItemsAsync reports no outcome.
        await UpdateItemsAsync();
        SaveFileDialog sfd = new SaveFileDialog
        {
            FileName = $"BulkPrice_Update_{DateTime.Now:yyyy-MM-dd_hh-mm-ss}.xlsx",
            Filter = "XLSX|*.xlsx",
        };

        if (sfd.ShowDialog().GetValueOrDefault())
        {
            // The report is built from the shared Filter, not from the ticked rows.
            Stream result = await _itemService.BuildBulkPriceUpdateItemExcelReport(Filter);
            await using (FileStream fileStream = File.Create(sfd.FileName))
            {
                // The report stream is copied into the new file inside the await using, so the
                // file is closed before its folder is opened.
                await result.CopyToAsync(fileStream);
            }
            _dialogHelper.OpenFolder(sfd.FileName, true);
        }
    }

    private bool CanClearDiscount()
    {
        // Clear Discount is enabled only while at least one row is ticked. Remove uses the same
        // rule.
        return Items.Any(x => x.Selected);
    }

    private void ClearDiscount()
    {
        foreach (var item in Items.Where(x => x.Selected))
        {
            // Only the row's discount value changes. It reaches the server only through a later
            // update.
            item.DiscountPrice = null;
        }
    }

    private bool CanRemove()
    {
        return Items.Any(x => x.Selected);
    }

    private void Remove()
    {
        if (!Items.Any(x => x.Selected))
        {
            return;
        }
        
        // Removes the ticked rows from the displayed list only. Nothing here calls a service, so a
        // new search can bring them back.
        Items.RemoveRange(Items.Where(x => x.Selected));
       
    }

    private void OpenItemPriceSettings(BulkPriceUpdateItemViewModel vmParam)
    {
        // The dialog reads the row's DTO from ViewParams under "InputParameter", so it must be
        // stored before the dialog opens.
        ViewParams["InputParameter"] = vmParam.Model;
        // A null result leaves the row as it was. Otherwise the row takes the returned settings.
        var result = _navigationExplorer.ShowCustomerItemPricingDialog().GetOutputResult<BulkPriceUpdateItemDto>();
        if (result != null)
        {
            vmParam.UpdatePriceSettings(result);
            if (vmParam.IsParentItem)
            {
                // A parent item also pushes its updated price levels down to its child items.
                vmParam.UpdateChildPriceLevels();
            }
        }
    }
    
    private async Task UploadFileAsync()
    {
        var selectedItemsCount = Items.Count(x => x.Selected && x.Id.HasValue);
        var sampleItem = Items.FirstOrDefault();
        // The template gets one line per ticked row with an Id. With none ticked it uses the first
        // row's RowsCount, or 0 when the list is empty. For example, three ticked rows give 3, and
        // no ticked rows with a RowsCount of 250 give 250.
        var itemCount = selectedItemsCount == 0 ? sampleItem?.RowsCount ?? 0 : selectedItemsCount;
        var result = await _excelHelper.UploadFileWithItems<BulkUpdateItemPriceExcelInfo>(ExcelUploadObjectType.BulkUpdateItemPrice, CreateItemsWithTemplateAction, itemCount);

        // A cancelled or failed upload returns a null result and leaves the rows as they were.
        if (result?.Result == null)
        {
            return;
        }

        // Keeps the first row for each item name and drops rows with an empty name. For example,
        // rows named A, A, B and "" become the first A and B.
        List<BulkUpdateItemPriceExcelInfo> items = result.Result
            .GroupBy(x => x.ItemName)
            .Select(x => x.FirstOrDefault())
            .Where(x => !string.IsNullOrEmpty(x?.ItemName))
            .ToList();

        GetBulkUpdatePriceItemsFromExcelResultModel getResult = await _itemService.GetBulkUpdatePriceItemsFromExcel(items);
        List<BulkPriceUpdateItemViewModel> viewModels = MapSearchResultToItems(getResult.Items).ToList();
        foreach (BulkPriceUpdateItemViewModel bulkPriceUpdateItemViewModel in viewModels)
        {
            // ForceChanged marks every uploaded row as changed, so the update commands treat it as
            // ready to send without further editing.
            bulkPriceUpdateItemViewModel.ForceChanged = true;
        }
        // The uploaded rows replace the current page entirely instead of being merged with it.
        Items.Clear();
        Items.AddRange(viewModels);
        // Names the server could not match are only counted and reported. Those rows are not
        // added.
        if (getResult.NotFoundCount > 0)
        {
            _messageDialog.Show($"{getResult.NotFoundCount} items were not found in OMS", MessageType.Warning);
        }

        // Set last, after the rows are shown, so that later filter copies and external refreshes
        // stay limited to the matched uploaded items.
        UploadedIds = getResult.Items?
            .Where(x => x.Id.HasValue)
            .Select(x => x.Id.Value)
            .ToList();
    }
    
    private async Task<Stream> CreateItemsWithTemplateAction(List<BuildExcelPropertyModel> headers)
    {
        // The excel helper calls this back when it builds the template. With no rows ticked, the
        // list is empty and the template is built from the Filter alone.
        List<long> ids = Items
            .Where(x => x.Selected && x.Id.HasValue)
            .Select(x => x.Id.Value)
            .ToList();
        
        return await _itemService.BuildBulkPriceUpdateItemTemplateWithItemsExcelReport(new BuildExcelTemplateWithItemsBaseModel<BulkPriceUpdateFilter>
        {
            Filter = Filter,
            Headers = headers,
            ItemIds = ids
        });

    }
    #endregion

    private async Task LoadDynamicDictionaries()
    {
        // Sizes and colors come from one request. Each type is taken as the first dictionary of
        // that type.
        var dictionaries = await _dynamicDictionaryService.GetByTypesWithItems(DynamicDictionaryType.Size, DynamicDictionaryType.Color);
        var sizeDictionary = dictionaries.FirstOrDefault(x => x.DictionaryType == DynamicDictionaryType.Size);
        if (sizeDictionary != null)
        {
            ShowSizeDictionary = true;
            SizeDictionaryName = sizeDictionary.Name;
            // A "No Size" entry with Id -1 is put at the top of the returned item list itself,
            // before the list is wrapped for binding.
            sizeDictionary.Items.Insert(0, new DynamicDictionaryItemDto()
            {
                Id = -1,
                Value = "No Size"
            });
            Sizes = new ObservableRangeCollection<DynamicDictionaryItemDto>(sizeDictionary.Items);
        }
        else
        {
            // Without a size dictionary the selector is hidden and given an empty list, so
            // bindings never see null.
            ShowSizeDictionary = false;
            Sizes = new ObservableRangeCollection<DynamicDictionaryItemDto>();
        }
        
        var itemColorDictionary = dictionaries.FirstOrDefault(x => x.DictionaryType == DynamicDictionaryType.Color);
        if (itemColorDictionary != null)
        {
            ShowColorDictionary = true;
            ColorDictionaryName = itemColorDictionary.Name;
            // Same as sizes: a "No Color" entry with Id -1 goes first.
            itemColorDictionary.Items.Insert(0, new DynamicDictionaryItemDto()
            {
                Id = -1,
                Value = "No Color"
            });
            Colors = new ObservableRangeCollection<DynamicDictionaryItemDto>(itemColorDictionary.Items);
        }
        else
        {
            ShowColorDictionary = false;
            Colors = new ObservableRangeCollection<DynamicDictionaryItemDto>();
        }
    }

    private async Task<bool> SearchItemSets(SearchFilterModel filter)
    {
        // Also run once during initialization with an empty filter. It follows the same rule:
        // replace on Skip 0, otherwise append.
        var result = await _itemService.SearchItemSets(filter.GetNameFilter());
        if (filter.Skip == 0)
        {
            ItemSets = new ObservableRangeCollection<NameDescriptionDto>(result);
        }
        else
        {
            ItemSets.AddRange(result);
        }
        return result.Any();
    }
}
