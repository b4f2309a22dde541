/*
 * Runs a searchable list of global items. The view binds to the filter properties, and
 * ApplySearchParams copies them into Filter before each search. MapSearchResultToItems turns the
 * results into GlobalItemViewModel rows, and ClearFilter resets every field and searches again.
 * InitializeInternal loads the brand, category, item class and dynamic dictionary lists and sets
 * flags from the current user's roles. The Selected flags on the rows feed commands that open
 * inventory adjustment, purchase order, production request and bulk brand and category panels,
 * passing ids through ViewParams or a panel's Show call. The department, vendor and warehouse
 * lookups are paged: a Skip of 0 replaces the list and any other Skip appends to it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using OMS.Core.Base.Security;
using OMS.Domain.Enums;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item;
using OMS.Models.Schedule;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Item.GlobalItem;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Mappers;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Reports.Client.Services;
using OMS.Resources;
using OMS.Schedule.Common.ViewModels.Interfaces;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionRequestPanel;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.ExcelModels;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item.BrandAndCategories;
using OMS.ViewModels.Item.ExcelUpload;
using OMS.ViewModels.Item.Models;

namespace OMS.ViewModels.Item.List
{
    /// <summary>
    /// Each row is a GlobalItemViewModel whose ParentViewModel is set to this instance in
    /// MapSearchResultToItems. The view model also owns three child panels, which it destroys in
    /// DestroyInternal.
    /// </summary>
    public class ItemQuickSearchListViewModel : ListViewModel<GlobalItemDto, GlobalItemFilter, GlobalItemViewModel>, ISelectableListViewModel
    {
        private readonly ItemService _itemService;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly ItemClassService _itemClassService;
        private readonly DepartmentService _departmentService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;
        private readonly IAppConfig _appConfig;
        private readonly SecurityManager _securityManager;
        private readonly VendorService _vendorService;
        private readonly WarehouseService _warehouseService;
        private readonly IExcelHelper _excelHelper;
        private readonly ReportDataSourceService _reportService;
        private readonly DialogHelper _dialogHelper;
        private readonly ItemMapper _itemMapper;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        /// <summary>
        /// Written by SelectedModel_Changed on every selection change. It becomes null when the
        /// selection is cleared.
        /// </summary>
        private long? _selectedItemId;
        private ObservableCollection<NameDescriptionDto> _itemClasses;
        private ObservableRangeCollection<NameDto> _departmentsFilter;
        private ObservableCollection<NameDescriptionDto> _categories;
        private ObservableCollection<BrandDto> _brands;
        /// <summary>
        /// Exposed through AdvancedSearch. ClearFilter reloads the full brand and category lists
        /// only when it is true.
        /// </summary>
        private bool _advancedSearch;
        private string _searchQuery;
        private string _name;
        private string _description;
        private string _manufacturingNumber;
        private ObservableRangeCollection<VendorListDto> _vendors;
        private VendorListDto _selectedVendor;
        private string _barcode;
        private decimal? _inStockFrom;
        private decimal? _inStockTo;
        private bool _onlyInStock;
        private bool _belowSafetyStock;
        /// <summary>
        /// Stays null until InitializeInternal sets the inventory item default. ClearFilter sets
        /// the same default again.
        /// </summary>
        private List<ItemType> _selectedItemTypes;
        /// <summary>
        /// A KeyValuePair is a struct, so without InitActiveStates this would hold a null key and a
        /// null Value. ApplySearchParams maps a null Value to ActiveState.All.
        /// </summary>
        private KeyValuePair<string, object> _selectedActiveState;
        private ObservableCollection<NameDescriptionDto> _selectedItemClasses;
        private NameDto _selectedDepartmentFilter;
        private bool _withNoDepartment;
        /// <summary>
        /// The three toggles below are read by UpdateBrands and UpdateCategories. They have no
        /// setters here, and ClearFilter turns each of them off through its field.
        /// </summary>
        private bool _filterBrandByDepartment;
        private bool _filterCategoryByDepartment;
        private ObservableCollection<NameDescriptionDto> _selectedCategories;
        private bool _includeAllCategories;
        private bool _withNoCategories;
        private ObservableCollection<BrandDto> _selectedBrands;
        private bool _includeAllBrands;
        private bool _withNoBrands;
        private bool _filterCategoryByBrand;
        /// <summary>
        /// Holds whether every row is checked. SelectionChanged recomputes it, and ClearFilter sets
        /// it to false.
        /// </summary>
        private bool _selectAll;
        private bool _canViewInventoryAdjustment;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private WarehouseDto _selectedWarehouse;
        private bool _canShowAvgCostColumn;
        private ObservableCollection<DynamicDictionaryItemDto> _dynamicDictionaries;
        private ObservableCollection<DynamicDictionaryItemDto> _selectedDynamicDictionaries;


        /// <summary>
        /// The base class receives the view params, item service, navigation manager and messenger.
        /// Everything else is kept in fields or panel properties for the commands and filters
        /// below.
        /// </summary>
        public ItemQuickSearchListViewModel(ViewParams viewParams,
            ItemService itemService,
            NavigationManager navigationManager,
            Messenger messenger,
            BrandService brandService,
            CategoryService categoryService,
            ItemClassService itemClassService,
            DepartmentService departmentService,
            NavigationExplorer navigationExplorer,
            MessageDialog messageDialog,
            ItemStockPackingPanelViewModel itemStockPackingPanelViewModel,
            IAppConfig appConfig,
            SecurityManager securityManager,
            VendorService vendorService,
            WarehouseService warehouseService,
            BulkAssignBrandAndCategoriesEditViewModel bulkAssignBrandAndCategoriesEditViewModel,
            CreateProductionRequestPanelViewModel createProductionRequestPanelViewModel,
            ItemsUploadQbPanelViewModel itemsUploadQbPanelViewModel,
            IExcelHelper excelHelper,
            ReportDataSourceService reportDataSourceService,
            DialogHelper dialogHelper,
            ItemMapper itemMapper,
            DynamicDictionaryService dynamicDictionaryService) : base(viewParams, itemService, navigationManager, messenger)
        {
            _itemService = itemService;
            _brandService = brandService;
            _categoryService = categoryService;
            _itemClassService = itemClassService;
            _departmentService = departmentService;
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;
            _vendorService = vendorService;
            _warehouseService = warehouseService;
            _excelHelper = excelHelper;
            _reportService = reportDataSourceService;
            _dialogHelper = dialogHelper;
            _itemMapper = itemMapper;
            _dynamicDictionaryService = dynamicDictionaryService;
            ItemStockPackingPanelViewModel = itemStockPackingPanelViewModel;
            _appConfig = appConfig;
            _securityManager = securityManager;
            BulkAssignBrandAndCategoriesPanel = bulkAssignBrandAndCategoriesEditViewModel;
            CreateProductionRequestPanel = createProductionRequestPanelViewModel;
            // Gives the production request panel a reference back to this list.
            CreateProductionRequestPanel.ParentViewModel = this;
            ItemsUploadQbPanelViewModel = itemsUploadQbPanelViewModel;

            // ActiveStates must exist before any ClearFilter call, because ClearFilter reads
            // ActiveStates.First(). Building it here also means SelectedActiveState starts on
            // Active before initialization runs.
            InitActiveStates();
        }

        /// <summary>
        /// The three lookup commands take a SearchFilterModel that carries paging. Their bool
        /// result reports whether the last page returned any rows.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchDepartmentsFilterByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchDepartmentsFilterByNameCommand, SearchDepartmentsFilterByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
                () => SearchVendorsByNameCommand, SearchVendorsByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => 
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehouseByNameCommand, SearchWarehouses);
                                                                                        
        /// <summary>
        /// Each row command below takes the clicked row and opens the stock panel on one fixed tab.
        /// All of them go through ShowPackingStockInfo.
        /// </summary>
        public DelegateCommand ShowReceivedTabDetailedPanelCommand => GetCommand<DelegateCommand, GlobalItemViewModel>(() => ShowReceivedTabDetailedPanelCommand, ShowReceivedTabDetailedPanel);

        public DelegateCommand ShowInStockTabDetailedPanelCommand => GetCommand<DelegateCommand, GlobalItemViewModel>(() => ShowInStockTabDetailedPanelCommand, ShowInStockTabDetailedPanel);

        public DelegateCommand ShowSoldTabDetailedPanelCommand => GetCommand<DelegateCommand, GlobalItemViewModel>(() => ShowSoldTabDetailedPanelCommand, ShowSoldTabDetailedPanel);

        public DelegateCommand ShowAvailableTabDetailedPanelCommand => GetCommand<DelegateCommand, GlobalItemViewModel>(() => ShowAvailableTabDetailedPanelCommand, ShowAvailableTabDetailedPanel);

        public DelegateCommand ShowAllocatedTabDetailedPanelCommand => GetCommand<DelegateCommand, GlobalItemViewModel>(() => ShowAllocatedTabDetailedPanelCommand, ShowAllocatedTabDetailedPanel);
        
        public DelegateCommand ShowIncomingPoTabDetailedPanelCommand => GetCommand<DelegateCommand, GlobalItemViewModel>(() => ShowIncomingPoTabDetailedPanelCommand, ShowIncomingPoTabDetailedPanel);

        public DelegateCommand ShowSltTabDetailedPanelCommand => GetCommand<DelegateCommand, GlobalItemViewModel>(() => ShowSltTabDetailedPanelCommand, ShowSltTabDetailedPanel);

        public DelegateCommand ShowInTransitTabDetailedPanelCommand => GetCommand<DelegateCommand, GlobalItemViewModel>(() => ShowInTransitTabDetailedPanelCommand, ShowInTransitTabDetailedPanel);

        public DelegateCommand ShowCostTabDetailedPanelCommand => GetCommand<DelegateCommand, GlobalItemViewModel>(() => ShowCostTabDetailedPanelCommand, ShowCostTabDetailedPanel);

        /// <summary>
        /// Enabled only while at least one row is checked. SelectionChanged raises the can-execute
        /// refresh that keeps it current.
        /// </summary>
        public DelegateCommand InventoryAdjustmentItemCommand => GetCommand<DelegateCommand>(() => InventoryAdjustmentItemCommand, InventoryAdjustment, CanAddInventoryAdjustment);

        public DelegateCommand ShowBulkAssignBrandAndCategoriesDetailPanelCommand =>
            GetCommand<DelegateCommand>(() => ShowBulkAssignBrandAndCategoriesDetailPanelCommand, ShowBulkAssignBrandAndCategoriesDetailPanel, CanShowAdditionalItemsPanel);

        /// <summary>
        /// These two commands pass no can-execute predicate, unlike the adjustment and bulk-assign
        /// commands. Their handlers filter the checked rows themselves.
        /// </summary>
        public DelegateCommand CreateNewPoCommand =>
            GetCommand<DelegateCommand>(() => CreateNewPoCommand, CreateNewPo);

        public DelegateCommand CreateProductionRequestCommand =>
            GetCommand<DelegateCommand>(() => CreateProductionRequestCommand, CreateProductionRequest);

        /// <summary>
        /// Both commands are async. ExportToExcel writes the server's export stream to a file, and
        /// UploadFile asks the Excel helper for an item upload.
        /// </summary>
        public SimpleAsyncDelegateCommand ExportToExcelCommand =>
            GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ExportToExcelCommand, ExportToExcel);
        
        public SimpleAsyncDelegateCommand UploadFileCommand =>
            GetAsyncCommand<SimpleAsyncDelegateCommand>(() => UploadFileCommand, UploadFile);

        /// <summary>
        /// Injected panel view models. The view binds to them, and this class calls Show on them
        /// with the selected rows.
        /// </summary>
        public ItemStockPackingPanelViewModel ItemStockPackingPanelViewModel { get; }

        public CreateProductionRequestPanelViewModel CreateProductionRequestPanel { get; private set; }

        public BulkAssignBrandAndCategoriesEditViewModel BulkAssignBrandAndCategoriesPanel { get; private set; }

        /// <summary>
        /// This panel has a public setter. It is initialized in InitializeInternal and set to null
        /// in DestroyInternal.
        /// </summary>
        public ItemsUploadQbPanelViewModel ItemsUploadQbPanelViewModel { get; set; }

        /// <summary>
        /// Read-only for the view. Only SelectionChanged and ClearFilter change the value.
        /// </summary>
        public bool SelectAll => _selectAll;

        public bool AdvancedSearch => _advancedSearch;

        /// <summary>
        /// The filter properties below only hold values and raise change notifications. Nothing
        /// reaches the server until ApplySearchParams copies them into Filter.
        /// </summary>
        public string SearchQuery
        {
            get => _searchQuery;
            set { _searchQuery = value; RaisePropertyChanged(() => SearchQuery); }
        }

        public string Name
        {
            get => _name;
            set { _name = value; RaisePropertyChanged(() => Name); }
        }

        public string Description
        {
            get => _description;
            set { _description = value; RaisePropertyChanged(() => Description); }
        }

        public string ManufacturingNumber
        {
            get => _manufacturingNumber;
            set { _manufacturingNumber = value; RaisePropertyChanged(() => ManufacturingNumber); }
        }

        public ObservableRangeCollection<VendorListDto> Vendors
        {
            get => _vendors;
            set { _vendors = value; RaisePropertyChanged(() => Vendors); }
        }

        public VendorListDto SelectedVendor
        {
            get => _selectedVendor;
            set { _selectedVendor = value; RaisePropertyChanged(() => SelectedVendor); }
        }

        public string Barcode
        {
            get => _barcode;
            set { _barcode = value; RaisePropertyChanged(() => Barcode); }
        }

        /// <summary>
        /// Null leaves that end of the stock range open. Both bounds go to the filter exactly as
        /// entered, with no check that From is not above To.
        /// </summary>
        public decimal? InStockFrom
        {
            get => _inStockFrom;
            set { _inStockFrom = value; RaisePropertyChanged(() => InStockFrom); }
        }

        public decimal? InStockTo
        {
            get => _inStockTo;
            set { _inStockTo = value; RaisePropertyChanged(() => InStockTo); }
        }

        public bool OnlyInStock
        {
            get => _onlyInStock;
            set { _onlyInStock = value; RaisePropertyChanged(() => OnlyInStock); }
        }

        public bool BelowSafetyStock
        {
            get => _belowSafetyStock;
            set { _belowSafetyStock = value; RaisePropertyChanged(() => BelowSafetyStock); }
        }

        /// <summary>
        /// Pairs a display name with the ActiveState boxed as object. ApplySearchParams casts the
        /// Value back to ActiveState.
        /// </summary>
        public List<KeyValuePair<string, object>> ActiveStates { get; set; }

        public KeyValuePair<string, object> SelectedActiveState
        {
            get => _selectedActiveState;
            set { _selectedActiveState = value; RaisePropertyChanged(() => SelectedActiveState); }
        }

        /// <summary>
        /// The complete item class list, loaded once in InitializeInternal. SelectedItemClasses
        /// holds the user's choices from it.
        /// </summary>
        public ObservableCollection<NameDescriptionDto> ItemClasses
        {
            get => _itemClasses;
            set { _itemClasses = value; RaisePropertyChanged(() => ItemClasses); }
        }

        public ObservableCollection<NameDescriptionDto> SelectedItemClasses
        {
            get => _selectedItemClasses;
            set { _selectedItemClasses = value; RaisePropertyChanged(() => SelectedItemClasses); }
        }

        /// <summary>
        /// Filled page by page by SearchDepartmentsFilterByName. A new search replaces it, and
        /// later pages are appended.
        /// </summary>
        public ObservableRangeCollection<NameDto> DepartmentsFilter
        {
            get => _departmentsFilter;
            set { _departmentsFilter = value; RaisePropertyChanged(() => DepartmentsFilter); }
        }

        /// <summary>
        /// Filled only when a Views dynamic dictionary exists. Otherwise it stays null.
        /// </summary>
        public ObservableCollection<DynamicDictionaryItemDto> DynamicDictionaries
        {
            get => _dynamicDictionaries;
            set { _dynamicDictionaries = value; RaisePropertyChanged(() => DynamicDictionaries); }
        }

        public ObservableCollection<DynamicDictionaryItemDto> SelectedDynamicDictionaries
        {
            get => _selectedDynamicDictionaries;
            set { _selectedDynamicDictionaries = value; RaisePropertyChanged(() => SelectedDynamicDictionaries); }
        }

        /// <summary>
        /// These auto properties raise no change notification. They are set once in
        /// InitializeInternal when the Views dictionary exists.
        /// </summary>
        public string DynamicDictionaryNameFilterName { get; set; }

        public string DynamicDictionaryNameFilterText { get; set; }

        /// <summary>
        /// True once InitializeInternal has set the name. The name always ends with a colon, so it
        /// is never blank after that.
        /// </summary>
        public bool ShowDynamicDictionaryFilter => !string.IsNullOrWhiteSpace(DynamicDictionaryNameFilterName);

        public string DynamicDictionaryName { get; set; }

        public bool ShowDynamicDictionary { get; set; }

        /// <summary>
        /// Holds a single department. ApplySearchParams wraps its Id in a one-element list for
        /// Filter.DepartmentIds.
        /// </summary>
        public NameDto SelectedDepartmentFilter { get => _selectedDepartmentFilter; set { _selectedDepartmentFilter = value; RaisePropertyChanged(() => SelectedDepartmentFilter); } }

        public bool WithNoDepartment { get => _withNoDepartment; set { _withNoDepartment = value; RaisePropertyChanged(() => WithNoDepartment); } }

        /// <summary>
        /// Read-only toggle. When it is on, UpdateBrands limits the brand search to the selected
        /// department.
        /// </summary>
        public bool FilterBrandByDepartment => _filterBrandByDepartment;

        public bool FilterCategoryByDepartment => _filterCategoryByDepartment;

        public ObservableCollection<NameDescriptionDto> Categories
        {
            get => _categories;
            set { _categories = value; RaisePropertyChanged(() => Categories); }
        }

        /// <summary>
        /// UpdateCategories replaces this collection with the selected categories that are still in
        /// the reloaded list.
        /// </summary>
        public ObservableCollection<NameDescriptionDto> SelectedCategories { get => _selectedCategories; set { _selectedCategories = value; RaisePropertyChanged(() => SelectedCategories); } }
        
        public bool IncludeAllCategories { get => _includeAllCategories; set { _includeAllCategories = value; RaisePropertyChanged(() => IncludeAllCategories); } }

        public bool WithNoCategories { get => _withNoCategories; set { _withNoCategories = value; RaisePropertyChanged(() => WithNoCategories); } }

        /// <summary>
        /// Sent to Filter.Types as the same list instance, not a copy.
        /// </summary>
        public List<ItemType> SelectedItemTypes
        {
            get => _selectedItemTypes;
            set { _selectedItemTypes = value; RaisePropertyChanged(() => SelectedItemTypes); }
        }

        public ObservableCollection<BrandDto> Brands
        {
            get => _brands;
            set { _brands = value; RaisePropertyChanged(() => Brands); }
        }

        /// <summary>
        /// UpdateBrands trims this list through its field to the brands in the latest search
        /// result.
        /// </summary>
        public ObservableCollection<BrandDto> SelectedBrands { get => _selectedBrands; set { _selectedBrands = value; RaisePropertyChanged(() => SelectedBrands); } }
        
        public bool IncludeAllBrands { get => _includeAllBrands; set { _includeAllBrands = value; RaisePropertyChanged(() => IncludeAllBrands); } }

        public bool WithNoBrands { get => _withNoBrands; set { _withNoBrands = value; RaisePropertyChanged(() => WithNoBrands); } }

        public bool FilterCategoryByBrand => _filterCategoryByBrand;

        /// <summary>
        /// InitAdjustmentPermission sets it from the user's roles. The role it checks depends on
        /// the application mode.
        /// </summary>
        public bool CanViewInventoryAdjustment
        {
            get => _canViewInventoryAdjustment;
            set { _canViewInventoryAdjustment = value; RaisePropertyChanged(() => CanViewInventoryAdjustment); }
        }

        /// <summary>
        /// Filled page by page by SearchWarehouses, like Vendors and DepartmentsFilter.
        /// </summary>
        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set { _warehouses = value; RaisePropertyChanged(() => Warehouses); }
        }

        public WarehouseDto SelectedWarehouse
        {
            get => _selectedWarehouse;
            set { _selectedWarehouse = value; RaisePropertyChanged(() => SelectedWarehouse); }
        }

        /// <summary>
        /// Set once in InitializeInternal from the actual cost read role.
        /// </summary>
        public bool CanShowAvgCostColumn
        {
            get => _canShowAvgCostColumn;
            set { _canShowAvgCostColumn = value; RaisePropertyChanged(() => CanShowAvgCostColumn); }
        }

        /// <summary>
        /// Stays null unless the user holds the default-warehouse-only role. ClearFilter copies
        /// this value into SelectedWarehouse, so for other users clearing the filter removes the
        /// warehouse filter.
        /// </summary>
        public WarehouseDto DefaultWarehouse { get; set; }

        /// <summary>
        /// Each search request asks for at most 200 rows.
        /// </summary>
        protected override long Take => 200;

        /// <summary>
        /// With three rows of which two are checked, All returns false, so SelectAll is false. Once
        /// the third row is checked, it becomes true.
        /// </summary>
        public void SelectionChanged()
        {
            // Empty Items makes All return true, so SelectAll reads as checked when the list has
            // no rows. The can-execute refresh is needed because the adjustment and bulk-assign
            // commands depend on the Selected flags.
            _selectAll = Items.All(x => x.Selected);
            RaiseCanExecuteChanged();
            RaisePropertyChanged(() => SelectAll);
        }

        /// <summary>
        /// The base initialization runs first. Then the dynamic dictionary, the upload panel, role
        /// flags and lookup lists are loaded one after another, each awaited before the next
        /// starts.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            // A null result hides the dictionary filter. ShowDynamicDictionary stays false and
            // DynamicDictionaries stays null.
            var dynamicDictionary = await _dynamicDictionaryService.Get(DynamicDictionaryType.Views);
            if (dynamicDictionary != null)
            {
                // The colon suffix is meant for a label. ShowDynamicDictionaryFilter depends on
                // this name not being blank.
                DynamicDictionaryNameFilterName = dynamicDictionary.Name + ":";
                // With a dictionary named Views, the label reads "Views:" and the prompt reads
                // "Select Views".
                DynamicDictionaryNameFilterText = "Select " + dynamicDictionary.Name;
                DynamicDictionaryName = dynamicDictionary.Name;
                ShowDynamicDictionary = true;

                var dynamicDictionaryItems =
                    await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter()
                        { DictionaryType = DynamicDictionaryType.Views });

                DynamicDictionaries = new ObservableCollection<DynamicDictionaryItemDto>(dynamicDictionaryItems);
            }
            // Runs before any lookup list is loaded, so a failure here stops the brand, category
            // and item class loads below.
            await ItemsUploadQbPanelViewModel.Initialize();
            // Searches start limited to inventory items, and ClearFilter restores that same
            // default.
            SelectedItemTypes = new List<ItemType>() { ItemType.InventoryItem };

            // The average cost column is shown only to users who hold the actual cost read role.
            CanShowAvgCostColumn = _securityManager.CurrentUser.Roles.Contains(UserRoles.PdmReadItemActualCost);
            InitAdjustmentPermission();

            // Brands, categories and item classes are fetched one after another. Each list is
            // wrapped in a new collection so the bound property raises its change.
            var brands = await _brandService.GetAll();
            Brands = new ObservableCollection<BrandDto>(brands);

            var categories = await _categoryService.GetAll(false, false);
            Categories = new ObservableCollection<NameDescriptionDto>(categories);

            var itemClasses = await _itemClassService.GetAll();
            ItemClasses = new ObservableCollection<NameDescriptionDto>(itemClasses);

            // Users limited to their default warehouse start with it selected. ClearFilter
            // restores the same warehouse.
            if (_securityManager.CurrentUser.Roles.Contains(UserRoles.IvmReadItemsDefaultWarehouseOnly))
            {
                DefaultWarehouse = await _warehouseService.GetDefaultByUser();
                // The field is set directly and the change is raised by hand, so the setter is not
                // used here.
                _selectedWarehouse = DefaultWarehouse;
                RaisePropertyChanged(() => SelectedWarehouse);
            }
            // Returns true only after every awaited load above has completed.
            return true;
        }

        /// <summary>
        /// The adjustment flag is recomputed before the base handler runs, so the base handler sees
        /// the new value.
        /// </summary>
        protected override async Task PermissionsUpdated(bool value)
        {
            InitAdjustmentPermission();
            await base.PermissionsUpdated(value);
        }

        /// <summary>
        /// Subscribes after the base events are attached. DestroyInternal removes the same handler.
        /// </summary>
        protected override void AttachEvents()
        {
            base.AttachEvents();
            SelectedModelChanged += SelectedModel_Changed;
        }

        /// <summary>
        /// Copies each field into a new row view model. Select is lazy, so the rows are created
        /// when the base class enumerates the result. Every row gets this instance as its
        /// ParentViewModel.
        /// </summary>
        protected override IEnumerable<GlobalItemViewModel> MapSearchResultToItems(IEnumerable<GlobalItemDto> items)
        {
            return items.Select(x => new GlobalItemViewModel
            {
                Id = x.Id,
                Name = x.Name,
                DisplayName = x.DisplayName,
                Description = x.Description,
                ManufacturerPartNumber = x.ManufacturerPartNumber,
                SKUNumber = x.SKUNumber,
                Department = x.Department,
                AvgCost = x.AvgCost,
                SalesPriceA = x.SalesPriceA,
                SalesPriceB = x.SalesPriceB,
                SalesPriceC = x.SalesPriceC,
                InStock = x.InStock,
                Allocated = x.Allocated,
                Available = x.Available,
                ImageId = x.ImageId,
                ItemClasses = x.ItemClasses,
                DynamicDictionaryItems = x.DynamicDictionaryItems,
                Brands = x.Brands,
                Categories = x.Categories,
                NestedLevel = x.NestedLevel,
                IsParent = x.IsParent,
                Type = x.Type,
                UnitOfMeasureId = x.UnitOfMeasureId,
                UnitOfMeasureName = x.UnitOfMeasureName,
                SellingUnitOfMeasureAbbreviation = x.SellingUnitOfMeasureAbbreviation,
                UnitOfMeasureSetId = x.UnitOfMeasureSetId,
                AlwaysMakeNewOnPointOfSale = x.AlwaysMakeNewOnPointOfSale,
                ImageSource = x.ImageSource,
                ImageUrl = x.ImageUrl,
                IsInactive = x.IsInactive,
                SafetyStock = x.SafetyStock,
                ParentViewModel = this,
            });
        }

        /// <summary>
        /// The base parameters are applied first, and then every property below is copied into
        /// Filter and overwrites any value the base set.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            Filter.Query = SearchQuery;
            Filter.ItemName = Name;
            Filter.Types = SelectedItemTypes;
            Filter.Description = Description;
            Filter.ManufacturingNumber = ManufacturingNumber;
            // When no vendor is picked, the id is null and no vendor filter is applied.
            Filter.VendorId = SelectedVendor?.Id;
            Filter.Barcode = Barcode;
            // Value is boxed as object, so a failed cast to ActiveState falls back to All rather
            // than throwing.
            Filter.ActiveState = SelectedActiveState.Value as ActiveState? ?? ActiveState.All;
            Filter.InStockFrom = InStockFrom;
            Filter.InStockTo = InStockTo;
            // Entries without an Id are dropped, not sent as nulls. A null selection sends a null
            // list, which is different from an empty list after ClearFilter.
            Filter.ItemClassIds = SelectedItemClasses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.DynamicDictionariesItemIds =
                SelectedDynamicDictionaries?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            // Only one department can be chosen, yet the filter takes a list, so the single id is
            // wrapped. A department without an Id sends null, which is read as no department
            // filter.
            Filter.DepartmentIds = SelectedDepartmentFilter?.Id is not null ? new List<long> { SelectedDepartmentFilter.Id.Value } : null;
            Filter.WithNoDepartment = WithNoDepartment;
            Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.IncludeAllCategories = IncludeAllCategories;
            Filter.WithNoCategories = WithNoCategories;
            Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.IncludeAllBrands = IncludeAllBrands;
            Filter.WithNoBrands = WithNoBrands;
            Filter.OnlyInStock = OnlyInStock;
            Filter.BelowSafetyStock = BelowSafetyStock;
            // When SelectedWarehouse is null, WarehouseId is null.
            Filter.WarehouseId = SelectedWarehouse?.Id;
        }

        /// <summary>
        /// Resets every filter to its default and runs a new search. Some values go through their
        /// setters and others are written to fields with the change raised by hand.
        /// </summary>
        protected override async Task ClearFilter()
        {
            SearchQuery = null;
            Name = null;
            Description = null;
            ManufacturingNumber = null;
            SelectedVendor = null;
            Barcode = null;
            InStockFrom = null;
            InStockTo = null;
            OnlyInStock = false;
            BelowSafetyStock = false;
            // ActiveStates is built in the constructor with Active first, so this resets to
            // Active, not All.
            SelectedActiveState = ActiveStates.First();
            // A fresh list is assigned, so a caller holding the old list does not see it change.
            SelectedItemTypes = new List<ItemType> { ItemType.InventoryItem };
            SelectedItemClasses = new ObservableCollection<NameDescriptionDto>();
            SelectedDynamicDictionaries = new ObservableCollection<DynamicDictionaryItemDto>();
            // These backing fields are written directly and raised by hand.
            _selectedDepartmentFilter = null;
            RaisePropertyChanged(nameof(SelectedDepartmentFilter));
            _withNoDepartment = false;
            RaisePropertyChanged(nameof(WithNoDepartment));
            _filterBrandByDepartment = false;
            RaisePropertyChanged(nameof(FilterBrandByDepartment));
            _filterCategoryByDepartment = false;
            RaisePropertyChanged(nameof(FilterCategoryByDepartment));
            // Goes through the setter. For users without the default-warehouse role,
            // DefaultWarehouse is null and the warehouse filter is cleared.
            SelectedWarehouse = DefaultWarehouse;

            _selectedCategories = new ObservableCollection<NameDescriptionDto>();
            RaisePropertyChanged(nameof(SelectedCategories));

            _includeAllCategories = false;
            RaisePropertyChanged(nameof(IncludeAllCategories));

            _withNoCategories = false;
            RaisePropertyChanged(nameof(WithNoCategories));

            _selectedBrands = new ObservableCollection<BrandDto>();
            RaisePropertyChanged(nameof(SelectedBrands));

            _includeAllBrands = false;
            RaisePropertyChanged(nameof(IncludeAllBrands));

            _withNoBrands = false;
            RaisePropertyChanged(nameof(WithNoBrands));

            _filterCategoryByBrand = false;
            RaisePropertyChanged(nameof(FilterCategoryByBrand));

            _selectAll = false;
            RaisePropertyChanged(nameof(SelectAll));

            // Brands and categories are reloaded in advanced mode only, so lists narrowed by
            // department or brand go back to their full contents before the search runs.
            RaisePropertiesChanged();
            if (AdvancedSearch)
            {
                var brands = await _brandService.GetAll();
                Brands = new ObservableCollection<BrandDto>(brands);

                var categories = await  _categoryService.GetAll(false, false);
                Categories = new ObservableCollection<NameDescriptionDto>(categories);
            }

            // The search runs last, so it uses the cleared values that ApplySearchParams reads.
            await Search();
        }

        /// <summary>
        /// A null Id in ViewParams tells the edit view to create an item. The refresh search is
        /// started without being awaited, and errors are not observed here.
        /// </summary>
        protected override Task NewModel()
        {
            ViewParams["Id"] = null;
            _navigationExplorer.ShowQuickItemEdit();
            Search().Forget();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Shows a message and stops when no row is focused. Otherwise it opens the edit view for
        /// that row and starts a search without awaiting it.
        /// </summary>
        protected override void ShowEditDialog()
        {
            if (SelectedModel == null)
            {
                _messageDialog.Show(OMS.Resources.Dictionary.m_itemMustBeSelected);
                return;
            }

            // The edit view reads both keys, and each is set to the same item id.
            ViewParams["Id"] = SelectedModel.Id;
            ViewParams["ItemId"] = SelectedModel.Id;
            _navigationExplorer.ShowQuickItemEdit();
            Search().Forget();
        }

        /// <summary>
        /// The base teardown runs first. Then each child panel is destroyed and its property
        /// cleared, so a second call skips all three panels.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            // Each panel is destroyed once and then nulled. The later null-conditional calls never
            // see null inside the check.
            if (BulkAssignBrandAndCategoriesPanel != null)
            {
                BulkAssignBrandAndCategoriesPanel?.Destroy();
                BulkAssignBrandAndCategoriesPanel = null;
            }

            if (CreateProductionRequestPanel != null)
            {
                CreateProductionRequestPanel?.Destroy();
                CreateProductionRequestPanel = null;
            }
            
            if (ItemsUploadQbPanelViewModel != null)
            {
                ItemsUploadQbPanelViewModel?.Destroy();
                ItemsUploadQbPanelViewModel = null;
            }

            // Detaches the handler added in AttachEvents, so a destroyed view model no longer
            // reacts to selection changes.
            SelectedModelChanged -= SelectedModel_Changed;
        }

        /// <summary>
        /// Reloads the brand list and keeps only the selected brands that are still in it. If the
        /// department toggle is on but no department is selected, the search runs with an empty
        /// filter.
        /// </summary>
        private async Task UpdateBrands()
        {
            var filter = new BrandsFilter();
            // A department filter is applied only when the toggle is on and a department with an
            // Id is chosen. Otherwise the search is unfiltered.
            if (FilterBrandByDepartment)
            {
                if (SelectedDepartmentFilter?.Id != null)
                {
                    filter.SelectedDepartments = new List<long> { SelectedDepartmentFilter.Id.Value };
                }
            }

            var brands = await _brandService.Search(filter);
            // Removes selected brands that are no longer in the result. For example, with selected
            // {1, 5} and results {1, 2, 3}, only 1 stays selected. Ids are compared, so stale
            // instances still match.
            if (SelectedBrands != null)
            {
                var filteredBrands = SelectedBrands.Where(x => brands.Any(b => b.Id == x.Id)).ToList();
                _selectedBrands = new ObservableCollection<BrandDto>(filteredBrands);
            }
            // Raised even when the selection is unchanged, so bound views refresh before Brands is
            // replaced.
            RaisePropertyChanged(() => SelectedBrands);
            Brands = new ObservableCollection<BrandDto>(brands);
        }

        /// <summary>
        /// Builds a category filter from the department and brand toggles and reloads the list only
        /// when at least one toggle is on. It then drops selected categories that are not in the
        /// new list.
        /// </summary>
        private async Task UpdateCategories()
        {
            var filter = new CategoriesFilter();
            if (FilterCategoryByDepartment)
            {
                if (SelectedDepartmentFilter?.Id != null)
                {
                    filter.SelectedDepartments = new List<long> { SelectedDepartmentFilter.Id.Value };
                }
            }

            // With brand filtering on and nothing selected, an empty list is sent. How the service
            // treats an empty list decides what comes back.
            if (FilterCategoryByBrand && SelectedBrands != null)
            {
                // For example, with brands 4 and 9 selected and brand filtering on, the filter
                // asks for categories of brands 4 and 9.
                filter.SelectedBrands = SelectedBrands.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            }

            // With neither toggle on, Categories is left as it is and nothing is reloaded.
            if (FilterCategoryByBrand || FilterCategoryByDepartment)
            {
                // When SelectedCategories is null, the category list is not reloaded even if a
                // filter toggle is on.
                if (SelectedCategories != null)
                {
                    var categories = await _categoryService.Search(filter);
                    // The result is materialized once, because it is both bound and searched for
                    // every selected category.
                    var categoryDtos = categories as CategoryDto[] ?? categories.ToArray();
                    Categories = new ObservableCollection<NameDescriptionDto>(categoryDtos);

                    // Ids are compared across the two DTO types. With selected categories 2 and 6
                    // and results 2 and 3, only 2 stays selected.
                    var filteredCategories = SelectedCategories.Where(x => categoryDtos.Any(c => c.Id == x.Id))
                        .ToList();
                    _selectedCategories = new ObservableCollection<NameDescriptionDto>(filteredCategories);
                    RaisePropertyChanged(() => SelectedCategories);
                }
            }
        }
        
        /// <summary>
        /// Handles SelectedModelChanged, which is subscribed in AttachEvents.
        /// </summary>
        private void SelectedModel_Changed(object sender, EventArgs e)
        {
            // The id is cached before the panel refresh, so it follows every selection change,
            // including a change to no item.
            _selectedItemId = SelectedModel?.Id;

            // The stock panel follows the selection only while it is open, and it keeps the tab
            // the user last chose.
            if (ItemStockPackingPanelViewModel.IsVisiblePanel)
            {
                ShowPackingStockInfo(SelectedModel, ItemStockPackingPanelViewModel.SelectedTabMenu);
            }
        }

        /// <summary>
        /// Only the search text and paging are copied into a new model. Any other fields on the
        /// incoming filter are not sent.
        /// </summary>
        private async Task<bool> SearchDepartmentsFilterByName(SearchFilterModel filter)
        {
            var filterModel = new SearchFilterModel
            {
                Search = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take,
            };

            var departments = await _departmentService.Search(filterModel);
            // The result is materialized once, so it can be bound and checked with Any without a
            // second enumeration.
            var departmentDtos = departments as DepartmentDto[] ?? departments.ToArray();

            // Skip 0 starts a new search and replaces the list. Any other value is a further page
            // and is appended. The return value tells the caller whether more pages may exist.
            if (filter.Skip == 0)
            {
                DepartmentsFilter = new ObservableRangeCollection<NameDto>(departmentDtos);
            }
            else
            {
                // Assumes an earlier Skip 0 call has already created the collection.
                DepartmentsFilter.AddRange(departmentDtos);
            }

            return departmentDtos.Any();
        }

        /// <summary>
        /// The nine methods below differ only in the tab they pass to ShowPackingStockInfo.
        /// </summary>
        private void ShowReceivedTabDetailedPanel(GlobalItemViewModel viewModel)
        {
            ShowPackingStockInfo(viewModel, ItemOverviewTabMenu.Received);
        }

        private void ShowInStockTabDetailedPanel(GlobalItemViewModel viewModel)
        {
            ShowPackingStockInfo(viewModel, ItemOverviewTabMenu.InStock);
        }

        private void ShowSoldTabDetailedPanel(GlobalItemViewModel viewModel)
        {
            ShowPackingStockInfo(viewModel, ItemOverviewTabMenu.Sold);
        }

        private void ShowAvailableTabDetailedPanel(GlobalItemViewModel viewModel)
        {
            ShowPackingStockInfo(viewModel, ItemOverviewTabMenu.Available);
        }

        private void ShowAllocatedTabDetailedPanel(GlobalItemViewModel viewModel)
        {
            ShowPackingStockInfo(viewModel, ItemOverviewTabMenu.Allocated);
        }

        private void ShowIncomingPoTabDetailedPanel(GlobalItemViewModel viewModel)
        {
            ShowPackingStockInfo(viewModel, ItemOverviewTabMenu.IncomingPo);
        }

        private void ShowSltTabDetailedPanel(GlobalItemViewModel viewModel)
        {
            ShowPackingStockInfo(viewModel, ItemOverviewTabMenu.Slt);
        }

        private void ShowInTransitTabDetailedPanel(GlobalItemViewModel viewModel)
        {
            ShowPackingStockInfo(viewModel, ItemOverviewTabMenu.InTransit);
        }

        private void ShowCostTabDetailedPanel(GlobalItemViewModel viewModel)
        {
            ShowPackingStockInfo(viewModel, ItemOverviewTabMenu.Cost);
        }

        /// <summary>
        /// Builds a small input model from the row and asks the stock panel to show it on the given
        /// tab.
        /// </summary>
        private void ShowPackingStockInfo(GlobalItemViewModel viewModel, ItemOverviewTabMenu selectedTab)
        {
            // Invoked from row commands and selection changes, which may pass no item. A null item
            // leaves the panel unchanged.
            if (viewModel is null)
            {
                return;
            }

            // Only the id, names and unit of measure set are passed. The stock panel gets nothing
            // else about the row.
            var inputModel = new ItemListModel()
            {
                Id = viewModel.Id,
                DisplayName = viewModel.DisplayName,
                Description = viewModel.Description,
                UnitOfMeasureSetId = viewModel.UnitOfMeasureSetId,
            };

            ItemStockPackingPanelViewModel.Show(new StockPanelInfoInputModel { Item = inputModel, SelectedTab = selectedTab });
        }

        /// <summary>
        /// Collects the ids of the checked rows that qualify and opens the inventory adjustment
        /// view with them.
        /// </summary>
        private void InventoryAdjustment()
        {
            // Inactive items and types other than inventory or assembly are excluded. If none of
            // the checked rows qualify, the focused row is used when it qualifies. Otherwise an
            // empty id list is passed.
            var selectedItems = Items.Where(x => x.Selected).ToList();
            // For example, three checked rows where one is inactive and one has a type that is
            // neither inventory nor assembly leave one id.
            var selectedItemsFilter = selectedItems.Where(x => !x.IsInactive && x.Type.IsInventoryOrAssembly()).ToList();

            if (!selectedItemsFilter.Any())
            {
                // Comparing with == false and == true makes a null SelectedModel fail both tests.
                if (SelectedModel?.IsInactive == false && SelectedModel?.Type.IsInventoryOrAssembly() == true)
                {
                    selectedItemsFilter.Add(SelectedModel);
                }
            }

            // ViewParams carries the item ids to the adjustment view that opens next, so it must
            // be set before navigation.
            ViewParams["ItemIds"] = selectedItemsFilter.Select(x => x.Id).ToList();
            _navigationExplorer.ShowInventoryAdjustment();
        }

        /// <summary>
        /// Returns the same test as CanShowAdditionalItemsPanel: true when at least one row is
        /// checked.
        /// </summary>
        private bool CanAddInventoryAdjustment() => Items.Any(x => x.Selected);

        /// <summary>
        /// Called from InitializeInternal and again from PermissionsUpdated, so the flag follows
        /// changes to the user's roles.
        /// </summary>
        private void InitAdjustmentPermission()
        {
            // Manufacturing mode and other modes use different roles. This runs again when
            // permissions change.
            if (_appConfig.AppMode == ApplicationMode.Manufacturing)
            {
                CanViewInventoryAdjustment = _securityManager.CurrentUser.Roles.Contains(UserRoles.MfgMakeInventoryAdjustment);
            }
            else
            {
                CanViewInventoryAdjustment = _securityManager.CurrentUser.Roles.Contains(UserRoles.PosPerformInventoryAdjustment);
            }
        }

        /// <summary>
        /// The order is Active, Archived, All. ClearFilter and the initial selection depend on
        /// Active being first.
        /// </summary>
        private void InitActiveStates()
        {
            ActiveStates = new List<KeyValuePair<string, object>>
            {
                new(AttributeHelper.GetDisplayName<ActiveState>(ActiveState.Active), ActiveState.Active),
                new(AttributeHelper.GetDisplayName<ActiveState>(ActiveState.Archived), ActiveState.Archived),
                new(AttributeHelper.GetDisplayName<ActiveState>(ActiveState.All), ActiveState.All)
            };

            // Set through the field, so no change is raised here. The view is not bound yet when
            // this runs in the constructor.
            _selectedActiveState = ActiveStates.First();
        }

        /// <summary>
        /// Builds a name filter from the paging model and loads one page of vendors. The page
        /// replaces or extends Vendors depending on Skip.
        /// </summary>
        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            // Vendors of every active state are searched, whatever the item state filter is set
            // to.
            var vendors = await _vendorService.SearchVendors(
                VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), ActiveState.All));

            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
            }
            else
            {
                // This branch expects the list from an earlier Skip 0 call.
                Vendors.AddRange(vendors);
            }

            // Returns false on an empty page, which tells the caller to stop asking for more.
            return vendors.Any();
        }

        /// <summary>
        /// Pages through warehouses by name in the same way as the vendor and department lookups.
        /// </summary>
        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            // ToArray lets the result be both bound and checked with Any without enumerating
            // twice.
            var warehouses = (await _warehouseService.Search(filter.GetNameFilter())).ToArray();

            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
            }
            else
            {
                Warehouses.AddRange(warehouses);
            }

            return warehouses.Any();
        }

        /// <summary>
        /// Enables the bulk brand and category command when at least one row is checked.
        /// </summary>
        private bool CanShowAdditionalItemsPanel()
        {
            return Items.Any(x => x.Selected);
        }

        /// <summary>
        /// Unlike InventoryAdjustment and CreateNewPo, this passes every checked row, whatever its
        /// type or active state, with only its id, name and description.
        /// </summary>
        private void ShowBulkAssignBrandAndCategoriesDetailPanel()
        {
            var selectedRows = Items.Where(x => x.Selected).ToList();

            var models = selectedRows.Select(item => new ItemListModel
                    { Id = item.Id, Name = item.Name, Description = item.Description }).ToList();

            BulkAssignBrandAndCategoriesPanel.Show(models);
        }

        /// <summary>
        /// For example, checked rows might be an inventory parent, an active inventory item with id
        /// 7, and a row that is neither inventory nor assembly. The type filter keeps the first
        /// two, and the parent check leaves Ids as [7].
        /// </summary>
        private void CreateNewPo()
        {
            // If no checked row is inventory or assembly, Ids is set to an empty list, so no ids
            // from an earlier call stay in ViewParams.
            var selectedRows = Items.Where(x => x.Selected && x.Type.IsInventoryOrAssembly()).ToList();

            if (selectedRows.Any())
            {
                // Parents, inactive items and rows without an Id are removed, so the list can be
                // empty even when selectedRows is not.
                ViewParams["Ids"] = selectedRows.Where(c => !c.IsParent && !c.IsInactive).Where(x=> x.Id.HasValue).Select(c => c.Id.Value).ToList();
            }
            else
            {
                ViewParams["Ids"] = new List<long>();
            }

            _navigationExplorer.ShowPurchaseOrder();
        }

        /// <summary>
        /// Checked rows of inventory or assembly type are passed, with no check for inactive or
        /// parent rows, unlike CreateNewPo.
        /// </summary>
        private void CreateProductionRequest()
        {
            // Only the Id is copied. Quantity and names are left for the panel to fill in.
            var items = Items.Where(x => x.Selected && x.Type.IsInventoryOrAssembly()).Select(x=>new NameQtyDescriptionDto 
            { 
                Id = x.Id,
            }).ToList();

            var inputModel = new CreateProductionRequestInputModel { Items = items };

            CreateProductionRequestPanel.Show(inputModel);
        }

        /// <summary>
        /// The dialog suggests "Item list" as the file name. AddExtension with DefaultExt adds
        /// .xlsx when the user types a name without an extension.
        /// </summary>
        private async Task ExportToExcel()
        {
            var sfd = new SaveFileDialog();
            sfd.FileName = "Item list";
            sfd.DefaultExt = ".xlsx";
            sfd.AddExtension = true;

            var r = sfd.ShowDialog();

            // ShowDialog returns bool?. Both null and false mean the user cancelled, so nothing is
            // requested or written.
            if (r is null or false)
            {
                return;
            }

            // The current Filter is exported, which holds the parameters of the last applied
            // search, not edits made since. FileMode.Create overwrites an existing file.
            using (var reportStream = await _itemService.ExportToExcel(Filter))
            using (var fs = new FileStream(sfd.FileName, FileMode.Create))
            {
                // Both using blocks dispose their streams after the copy, and the file is only
                // complete once this await has finished.
                await reportStream.CopyToAsync(fs);
            }
        }

        /// <summary>
        /// The helper is asked to upload a file for the item-from-QB upload type.
        /// </summary>
        private async Task UploadFile()
        {
            // The parsed result is not used after this call.
            var parseModel = await _excelHelper.UploadFile<ItemQbInfo>(ExcelUploadObjectType.ItemFromQb);
        }
    }
}
