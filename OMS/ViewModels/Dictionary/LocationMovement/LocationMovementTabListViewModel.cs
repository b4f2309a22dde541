/*
 * Drives a three-tab location movement screen (Movement, Replenishment, History) from one shared
 * set of filter fields and lookup lists. InitViewParamsInternal first reads navigation parameters
 * into private defaults. InitializeInternal then loads the lookup lists, picks the warehouse, runs
 * Search, and may bulk-add items or open the add-items panel. Search and RefreshDataInternal act
 * only on the selected tab: they create that tab's child list view model on first use and hand it
 * a freshly built filter. One add-items panel is shared by the movement and replenishment lists,
 * and its ParentViewModel is repointed at whichever list it should feed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.InventoryLocation;
using OMS.Models.Shared.Filter.LocationMovement;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.Item.ItemLocationSearch;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Location;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Dictionary.LocationMovement.DetailedPanels;
using OMS.Shared.Common.DateRange;

namespace OMS.ViewModels.Dictionary.LocationMovement
{
    public class LocationMovementTabListViewModel : BaseViewModel
    {
        /// <summary>
        /// Assigned once in the constructor. The dictionary services fill the lookup lists in
        /// InitializeInternal, and the warehouse, location and pallet services also back the picker
        /// search commands.
        /// </summary>
        private readonly WarehouseService _warehouseService;
        private readonly InventoryLocationService _inventoryLocationService;
        private readonly ItemClassService _itemClassService;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly DepartmentService _departmentService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly SecurityManager _securityManager;
        private readonly PalletService _palletService;

        /// <summary>
        /// Search acts on the selected tab only, and ClearFilter ends by calling it, so clearing
        /// also re-runs the current tab's search.
        /// </summary>
        public DelegateCommand SearchCommand { get => GetCommand<DelegateCommand>(() => SearchCommand, Search); }

        public DelegateCommand ClearFilterCommand { get => GetCommand<DelegateCommand>(() => ClearFilterCommand, ClearFilter); }

        /// <summary>
        /// The three picker commands load pages into their lookup collections and return whether
        /// the loaded page held any rows.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand { get => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehouseByNameCommand, SearchWarehouses); }

        public AsyncDelegateCommand<SearchFilterModel> SearchLocationsCommand { get => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchLocationsCommand, SearchLocations); }

        public AsyncDelegateCommand<SearchFilterModel> SearchPalletsCommand { get => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchPalletsCommand, SearchPalletsAsync); }

        /// <summary>
        /// MovementList and ReplenishmentList share one view model type and differ only by the
        /// IsMovement or IsReplenishment flag set in Search. Each stays null until its tab is
        /// searched for the first time.
        /// </summary>
        public LocationMovementListViewModel MovementList { get => _movementList; set { _movementList = value; RaisePropertyChanged(() => MovementList); } }

        public LocationMovementListViewModel ReplenishmentList { get => _replenishmentList; set { _replenishmentList = value; RaisePropertyChanged(() => ReplenishmentList); } }

        public LocationMovementHistoryListViewModel HistoryList { get => _historyList; set { _historyList = value; RaisePropertyChanged(() => HistoryList); } }

        public DateRange DateRange { get => _dateRange; set { _dateRange = value; RaisePropertyChanged(() => DateRange); } }

        public string BatchNumber { get => _batchNumber; set { _batchNumber = value; RaisePropertyChanged(() => BatchNumber); } }

        public string SourceNumber { get => _sourceNumber; set { _sourceNumber = value; RaisePropertyChanged(() => SourceNumber); } }

        public string ItemName { get => _itemName; set { _itemName = value; RaisePropertyChanged(() => ItemName); } }

        /// <summary>
        /// A plain auto-property without change notification, filled from company settings during
        /// InitializeInternal and not used by either filter builder.
        /// </summary>
        public bool DontAutomaticallyAllocateFromStorageLocation { get; set; }

        /// <summary>
        /// InitializeInternal writes the backing field directly, so the view is only told of the
        /// setting by the RaisePropertyChanged call at the end of initialization.
        /// </summary>
        public bool ShowAvailable { get => _showAvailable; set { _showAvailable = value; RaisePropertyChanged(() => ShowAvailable); } }

        /// <summary>
        /// HasLocationTo and EmptyLocationTo go only into the movement filter; the history filter
        /// ignores them.
        /// </summary>
        public bool HasLocationTo { get => _hasLocationTo; set { _hasLocationTo = value; RaisePropertyChanged(() => HasLocationTo); } }

        public bool EmptyLocationTo { get => _emptyLocationTo; set { _emptyLocationTo = value; RaisePropertyChanged(() => EmptyLocationTo); } }

        public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set { _warehouses = value; RaisePropertyChanged(() => Warehouses); } }

        public WarehouseDto SelectedWarehouse { get => _selectedWarehouse; set { _selectedWarehouse = value; RaisePropertyChanged(() => SelectedWarehouse); } }

        public ObservableRangeCollection<InventoryLocationDto> Locations { get => _locations; set { _locations = value; RaisePropertyChanged(() => Locations); } }

        public InventoryLocationDto SelectedLocation { get => _selectedLocation; set { _selectedLocation = value; RaisePropertyChanged(() => SelectedLocation); } }

        public ObservableRangeCollection<PalletListDto> Pallets { get => _pallets; set { _pallets = value; RaisePropertyChanged(() => Pallets); } }

        public PalletListDto SelectedPallet { get => _selectedPallet; set { _selectedPallet = value; RaisePropertyChanged(() => SelectedPallet); } }

        public ObservableRangeCollection<NameDescriptionDto> ItemClasses { get => _itemClasses; set { _itemClasses = value; RaisePropertyChanged(() => ItemClasses); } }

        /// <summary>
        /// The Selected* collections feed only the history filter. They start null, so the filter
        /// receives null id lists until ClearFilter replaces them with empty collections, after
        /// which it receives empty lists.
        /// </summary>
        public ObservableRangeCollection<NameDescriptionDto> SelectedItemClasses { get => _selectedItemClasses; set { _selectedItemClasses = value; RaisePropertyChanged(() => SelectedItemClasses); } }

        public ObservableRangeCollection<BrandDto> Brands { get => _brands; set { _brands = value; RaisePropertyChanged(() => Brands); } }

        public ObservableRangeCollection<BrandDto> SelectedBrands { get => _selectedBrands; set { _selectedBrands = value; RaisePropertyChanged(() => SelectedBrands); } }

        public ObservableRangeCollection<CategoryDto> Categories { get => _categories; set { _categories = value; RaisePropertyChanged(() => Categories); } }

        public ObservableRangeCollection<CategoryDto> SelectedCategories { get => _selectedCategories; set { _selectedCategories = value; RaisePropertyChanged(() => SelectedCategories); } }

        public ObservableRangeCollection<NameDto> Departments { get => _departments; set { _departments = value; RaisePropertyChanged(() => Departments); } }

        public ObservableRangeCollection<NameDto> SelectedDepartments { get => _selectedDepartments; set { _selectedDepartments = value; RaisePropertyChanged(() => SelectedDepartments); } }

        public PalletListDto Pallet { get => _pallet; set { _pallet = value; RaisePropertyChanged(() => Pallet); } }

        public LocationMovementTab SelectedTab { get => _selectedTab; set { _selectedTab = value; RaisePropertyChanged(() => SelectedTab); } }

        /// <summary>
        /// A single panel instance, initialized in the constructor and destroyed and nulled in
        /// DestroyInternal. Search and AddItems move its ParentViewModel between the movement and
        /// replenishment lists.
        /// </summary>
        public LocationMovementAddItemsDetailedPanelViewModel LocationMovementAddItemsDetailedPanel { get; set; }

        /// <summary>
        /// Holds the inverse of the company setting ShowSalesTypeStoreInAllocationStoreDropdown and
        /// is passed to the warehouse search as its third argument.
        /// </summary>
        protected bool ExcludeSalesTypeInAllocationStores { get; set; }

        private LocationMovementTab _selectedTab;
        private LocationMovementListViewModel _movementList;
        private LocationMovementHistoryListViewModel _historyList;
        private DateRange _dateRange;
        private string _batchNumber;
        private string _sourceNumber;
        private string _itemName;
        private bool _showAvailable;
        private bool _hasLocationTo;
        private bool _emptyLocationTo;

        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private WarehouseDto _selectedWarehouse;

        private ObservableRangeCollection<InventoryLocationDto> _locations;
        private InventoryLocationDto _selectedLocation;

        private ObservableRangeCollection<NameDescriptionDto> _itemClasses;
        private ObservableRangeCollection<NameDescriptionDto> _selectedItemClasses;

        private ObservableRangeCollection<BrandDto> _brands;
        private ObservableRangeCollection<BrandDto> _selectedBrands;

        private ObservableRangeCollection<CategoryDto> _categories;
        private ObservableRangeCollection<CategoryDto> _selectedCategories;

        private ObservableRangeCollection<NameDto> _departments;
        private ObservableRangeCollection<NameDto> _selectedDepartments;

        private LocationMovementListViewModel _replenishmentList;
        /// <summary>
        /// Comes from the InventoryLocationId navigation parameter. It is copied into
        /// ViewParams["Id"] on every Search, and when it has a value InitializeInternal opens the
        /// add-items panel.
        /// </summary>
        private long? _defaultForMovementInventoryLocationId;
        /// <summary>
        /// A WarehouseId navigation parameter that, when present, replaces the user's default
        /// warehouse during initialization.
        /// </summary>
        private long? _warehouseId;
        private string _defaultForMovementItemName;

        /// <summary>
        /// Pairs from navigation that InitializeInternal bulk-adds to the movement list once the
        /// list exists.
        /// </summary>
        private List<ItemLocationPairDto> _itemLocations;

        private ObservableRangeCollection<PalletListDto> _pallets;
        private PalletListDto _selectedPallet;
        private PalletListDto _pallet;

        /// <summary>
        /// The panel is initialized here, before any Search runs, so it is ready when Search or
        /// AddItems later assigns its parent.
        /// </summary>
        public LocationMovementTabListViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, WarehouseService warehouseService, InventoryLocationService inventoryLocationService, ItemClassService itemClassService, BrandService brandService, CategoryService categoryService, DepartmentService departmentService, LocationMovementAddItemsDetailedPanelViewModel locationMovementAddItemsDetailedPanelViewModel, CompanySettingsProvider companySettingsProvider, SecurityManager securityManager, PalletService palletService) : base(navigationManager, messenger, viewParams)
        {
            _warehouseService = warehouseService;
            _inventoryLocationService = inventoryLocationService;
            _itemClassService = itemClassService;
            _brandService = brandService;
            _categoryService = categoryService;
            _departmentService = departmentService;
            LocationMovementAddItemsDetailedPanel = locationMovementAddItemsDetailedPanelViewModel;
            _companySettingsProvider = companySettingsProvider;
            _securityManager = securityManager;
            _palletService = palletService;
            LocationMovementAddItemsDetailedPanel.Initialize();
        }

        /// <summary>
        /// Both overloads return the same empty string whatever the parameters, so the hash id
        /// never distinguishes one instance of this view from another.
        /// </summary>
        public override object GetHashId(ViewParams viewParams)
        {
            return string.Empty;
        }

        public override object GetHashId()
        {
            return string.Empty;
        }

        public void Search()
        {
            // Runs before the tab checks, so the Id entry is rewritten on every search whichever
            // tab is selected.
            ViewParams["Id"] = _defaultForMovementInventoryLocationId;

            if(SelectedTab == LocationMovementTab.Movement)
            {
                if (MovementList is null)
                {
                    MovementList = DependencyLocatorBase.Initialize<LocationMovementListViewModel>();
                    MovementList.IsMovement = true;
                    MovementList.ParentViewModel = this;
                    // The panel is repointed here only when the list is first created. Switching
                    // back to a tab whose list already exists leaves the panel's parent alone
                    // until AddItems sets it.
                    LocationMovementAddItemsDetailedPanel.ParentViewModel = MovementList;
                }
                // Each search hands the list a newly built filter object, so changes to the filter
                // fields take effect only through Search or RefreshDataInternal.
                MovementList.SetFilter(BuildMovementFilter());
            }

            if (SelectedTab == LocationMovementTab.Replenishment)
            {
                if (ReplenishmentList is null)
                {
                    ReplenishmentList = DependencyLocatorBase.Initialize<LocationMovementListViewModel>();
                    ReplenishmentList.IsReplenishment = true;
                    ReplenishmentList.ParentViewModel = this;
                    LocationMovementAddItemsDetailedPanel.ParentViewModel = ReplenishmentList;
                }
                ReplenishmentList.SetFilter(BuildMovementFilter());
            }

            if (SelectedTab == LocationMovementTab.History)
            {
                if (HistoryList is null)
                {
                    HistoryList = DependencyLocatorBase.Initialize<LocationMovementHistoryListViewModel>();
                    HistoryList.ParentViewModel = this;
                }
                // History uses its own filter type and list view model and triggers Search
                // directly instead of SetFilter.
                HistoryList.Search(BuildHistoryFilter());
            }
        }

        /// <summary>
        /// A History tab argument leaves the panel's parent as it was. A tab whose list has not
        /// been created yet sets the parent to null. The panel is then shown and prefilled with the
        /// navigation location id and item name, and either may be null.
        /// </summary>
        public void AddItems(LocationMovementTab tab)
        {
            if (tab == LocationMovementTab.Replenishment)
            {
                LocationMovementAddItemsDetailedPanel.ParentViewModel = ReplenishmentList;
            }
            else if (tab == LocationMovementTab.Movement)
            {
                LocationMovementAddItemsDetailedPanel.ParentViewModel = MovementList;
            }

            LocationMovementAddItemsDetailedPanel.Show(null);
            LocationMovementAddItemsDetailedPanel.InventoryLocationId = _defaultForMovementInventoryLocationId;
            LocationMovementAddItemsDetailedPanel.ItemName = _defaultForMovementItemName;
        }

        /// <summary>
        /// A field is overwritten only when its key is present, so an earlier value survives a
        /// missing key. ItemLocations, InventoryLocationId and WarehouseId are removed once read,
        /// so a later refresh does not consume them again. ItemName is not removed and is read
        /// again on every call.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<List<ItemLocationPairDto>>("ItemLocations"))
            {
                _itemLocations = ViewParams.Get<List<ItemLocationPairDto>>("ItemLocations");
                ViewParams.RemoveParams("ItemLocations");
            }
            if (ViewParams.HasValue<string>("ItemName"))
            {
                _defaultForMovementItemName = ViewParams.Get<string>("ItemName");
            }
            if (ViewParams.HasValue<long?>("InventoryLocationId"))
            {
                _defaultForMovementInventoryLocationId = ViewParams.Get<long?>("InventoryLocationId");
                ViewParams.RemoveParams("InventoryLocationId");
            }
            if (ViewParams.HasValue<long?>("WarehouseId"))
            {
                _warehouseId = ViewParams.Get<long?>("WarehouseId");
                ViewParams.RemoveParams("WarehouseId");
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Writes the field directly with no change notification. The later WarehouseId
            // override and Search both read this field through the property.
            _selectedWarehouse = await _warehouseService.GetDefaultByUser();
            var settings = await _companySettingsProvider.Get();
            _showAvailable = settings.ShowAvailableOnlyItemsOnMovement;
            var itemClasses = (await _itemClassService.GetAll()).ToList();
            // Each lookup gets an extra Id -1 entry after the loaded rows. Because -1 passes the
            // HasValue check in BuildHistoryFilter, selecting it sends -1 along with the other
            // ids.
            itemClasses.Add(new ItemClassDto { Id = -1, Name = "NO Item Class" });
            ItemClasses = new ObservableRangeCollection<NameDescriptionDto>(itemClasses);
            var brands = (await _brandService.GetAll()).ToList();
            brands.Add(new BrandDto { Id = -1, Name = "NO Brand" });
            Brands = new ObservableRangeCollection<BrandDto>(brands);
            var categories = (await _categoryService.GetAll(false, false)).ToList();
            categories.Add(new CategoryDto { Id = -1, Name = "NO Category" });
            Categories = new ObservableRangeCollection<CategoryDto>(categories);
            // Departments come from a search with an empty filter rather than a GetAll call.
            var departments = await _departmentService.Search(new DepartmentsFilter());
            var departmentNamesDto = departments.ToList();
            departmentNamesDto.Add(new DepartmentDto { Id = -1, Name = "NO Department" });
            Departments = new ObservableRangeCollection<NameDto>(departmentNamesDto);

            // Runs after the default warehouse is loaded, so a warehouse id from navigation wins
            // over the user's default.
            if (_warehouseId.HasValue)
            {
                _selectedWarehouse = await _warehouseService.Get(_warehouseId.Value);
            }

            // This first search runs before the settings below are applied and before base
            // initialization.
            Search();

            DontAutomaticallyAllocateFromStorageLocation = settings.DontAutomaticallyAllocateFromStorageLocation;
            ExcludeSalesTypeInAllocationStores = !settings.ShowSalesTypeStoreInAllocationStoreDropdown;

            await base.InitializeInternal();

            // BulkAddItems relies on Search above having created MovementList. A null or empty
            // list skips the block, because the null-conditional Count compares as false.
            if (_itemLocations?.Count > 0)
            {
                await MovementList.BulkAddItems(_itemLocations);
            }

            // With a default location from navigation, the add-items panel opens on the Movement
            // list, prefilled with that location and the item name.
            if (_defaultForMovementInventoryLocationId.HasValue)
            {
                AddItems(LocationMovementTab.Movement);
            }

            // Needed because ShowAvailable was set through its backing field at the start of
            // initialization.
            RaisePropertyChanged(() => ShowAvailable);
            return true;
        }

        /// <summary>
        /// An external refresh re-reads the navigation parameters and reruns Initialize, which
        /// itself calls Search, so the switch below filters the selected tab a second time.
        /// </summary>
        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            if (externalRefresh)
            {
                InitViewParamsInternal();
                await Initialize();
            }

            // A tab never searched leaves its list null, and such a tab is skipped here.
            switch (SelectedTab)
            {
                case LocationMovementTab.History:
                    HistoryList?.Search(BuildHistoryFilter());
                    break;
                case LocationMovementTab.Replenishment:
                    ReplenishmentList?.SetFilter(BuildMovementFilter());
                    break;
                case LocationMovementTab.Movement:
                    MovementList?.SetFilter(BuildMovementFilter());
                    break;
                default:
                    // Reached only for a SelectedTab value outside the three handled tabs.
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected override void DestroyInternal()
        {
            // The base teardown runs first, then the shared panel is destroyed and the reference
            // dropped, so the panel cannot be reused after destruction.
            base.DestroyInternal();
            if (LocationMovementAddItemsDetailedPanel is not null)
            {
                LocationMovementAddItemsDetailedPanel.Destroy();
                LocationMovementAddItemsDetailedPanel = null;
            }

        }

        /// <summary>
        /// Builds the filter shared by the Movement and Replenishment tabs. A null DateRange yields
        /// null dates. The pallet becomes a list of zero or one ids: a SelectedPallet with Id 7
        /// gives [7], and no pallet gives an empty list rather than null. BatchNumber and the
        /// class, brand, category and department selections are not used here.
        /// </summary>
        private LocationMovementFilter BuildMovementFilter()
        {
            var palletIds = new List<long>();
            if (SelectedPallet?.Id != null)
            {
                palletIds.Add(SelectedPallet.Id.Value);
            }

            return new LocationMovementFilter
            {
                DateFrom = _dateRange?.StartDate,
                DateTo = _dateRange?.EndDate,
                SourceNumber = SourceNumber,
                Name = ItemName,
                WarehouseId = SelectedWarehouse?.Id,
                LocationId = SelectedLocation?.Id,
                ShowAvailable = ShowAvailable,
                HasLocationTo = HasLocationTo,
                EmptyLocationTo = EmptyLocationTo,
                PalletIds = palletIds
            };
        }

        /// <summary>
        /// Each selection collection is reduced to its non-null ids. For example, brands with Ids
        /// 3, null and -1 give [3, -1]. A null collection gives a null list, and the pallet is sent
        /// as a single nullable id rather than a list.
        /// </summary>
        private LocationMovementHistoryFilter BuildHistoryFilter()
        {
            return new LocationMovementHistoryFilter
            {
                DateFrom = _dateRange?.StartDate,
                DateTo = _dateRange?.EndDate,
                BatchNumber = BatchNumber,
                SourceNumber = SourceNumber,
                Name = ItemName,
                WarehouseId = SelectedWarehouse?.Id,
                ItemClassIds = SelectedItemClasses?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList(),
                BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList(),
                CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList(),
                DepartmentIds = SelectedDepartments?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList(),
                PalletId = SelectedPallet?.Id
            };
        }

        #region Commands

        private void ClearFilter()
        {
            // The date range is replaced by one with null bounds rather than by null, and both
            // filter builders read that as no dates.
            DateRange = new DateRange(null, null);
            SelectedPallet = null;
            Pallet = null;
            BatchNumber = null;
            SourceNumber = null;
            ItemName = null;
            SelectedLocation = null;
            SelectedItemClasses = new ObservableRangeCollection<NameDescriptionDto>();
            SelectedBrands = new ObservableRangeCollection<BrandDto>();
            SelectedCategories = new ObservableRangeCollection<CategoryDto>();
            SelectedDepartments = new ObservableRangeCollection<NameDto>();
            // CurrentUser is assumed present, and null Roles counts as no roles. Only users
            // holding SetDefaultLocationIdMovement have the warehouse cleared; every other user
            // keeps the selected warehouse.
            if ((_securityManager.CurrentUser!.Roles ?? new List<UserRoles>()).Contains(UserRoles.SetDefaultLocationIdMovement))
            {
               SelectedWarehouse = null;
            }
            // The lookup lists themselves (Warehouses, Locations, Pallets) are left as loaded;
            // only the selections are reset before searching again.
            Search();
        }

        /// <summary>
        /// The first page (Skip 0) replaces the collection and later pages append to it. The result
        /// tells the picker whether this page returned anything, so an empty page reports false.
        /// </summary>
        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            var value = await _warehouseService.Search(filter.GetNameFilter(), false, ExcludeSalesTypeInAllocationStores, true);
            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<WarehouseDto>(value);
            }
            else
            {
                Warehouses.AddRange(value);
            }
            return value.Any();
        }

        /// <summary>
        /// Limited to the selected warehouse when one is set; Skip and Take are not passed to the
        /// service, which returns the full set on the first page, so later pages load nothing.
        /// </summary>
        private async Task<bool> SearchLocations(SearchFilterModel filter)
        {
            // Every page after the first stops here and reports no rows.
            if (filter.Skip != 0)
            {
                return false;
            }
            var value = await _inventoryLocationService.SearchForReceive(new InventoryReceiveLocationFilter
            {
                Name = filter.Search,
                WarehouseId = SelectedWarehouse?.Id
            });
            if (filter.Skip == 0)
            {
                Locations = new ObservableRangeCollection<InventoryLocationDto>(value);
            }
            else
            {
                Locations.AddRange(value);
            }
            return value.Any();
        }

        /// <summary>
        /// Unlike the other pickers, this one passes Skip and Take through to the service and asks
        /// it to skip shipped pallets. A null SelectedWarehouse sends a null WarehouseId, and the
        /// first page replaces the collection while later pages append to it.
        /// </summary>
        private async Task<bool> SearchPalletsAsync(SearchFilterModel filter)
        {
            var value = await _palletService.Search(new PalletFilter
            {
                Name = filter.Search,
                WarehouseId = SelectedWarehouse?.Id,
                SkipShipped = true,
                Skip = filter.Skip,
                Take = filter.Take
            });
            if (filter.Skip == 0)
            {
                Pallets = new ObservableRangeCollection<PalletListDto>(value);
            }
            else
            {
                Pallets.AddRange(value);
            }
            return value.Any();
        }
        #endregion
    }
}
