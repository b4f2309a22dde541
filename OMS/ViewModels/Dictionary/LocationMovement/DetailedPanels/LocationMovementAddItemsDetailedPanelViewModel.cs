/*
 * Collects filter criteria for adding items to a location movement list, runs the matching query
 * on save and passes the results to a parent list view model. InitializeInternal reads company
 * settings and loads the item class, brand, category and department lists, appending to each an
 * extra entry with Id -1. InitData then picks the user's default warehouse; if InventoryLocationId
 * was set beforehand, it replaces that warehouse and location with the preset location's. The
 * three search commands fill the warehouse, location and pallet pickers page by page. Save sends
 * the selections to the movement service and calls MergeItems on the parent if it is still alive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.Item.ItemLocationSearch;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Utils;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.LocationMovement;
using OMS.Models.Shared.Warehouse;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.InventoryLocation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Dictionary.LocationMovement.DetailedPanels
{
    /// <summary>
    /// Filter panel whose Save runs the item-location query and merges the results into the
    /// movement list.
    /// </summary>
    public class LocationMovementAddItemsDetailedPanelViewModel : DetailedPanelViewModel
    {
        #region Private Fields

        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly WarehouseService _warehouseService;
        private readonly InventoryLocationService _inventoryLocationService;
        private readonly ItemClassService _itemClassService;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly DepartmentService _departmentService;
        private readonly MovementService _movementService;
        private readonly PalletService _palletService;

        /// <summary>
        /// Holds the parent list only weakly, so this panel does not keep it alive; ParentViewModel
        /// returns null when nothing was assigned.
        /// </summary>
        private WeakReferenceEx<LocationMovementListViewModel> _parentViewModel;

        /// <summary>
        /// These four filters have no change notification; Save reads them, and a clear sets all of
        /// them except OrderNumber to null.
        /// </summary>
        private DateRange _dateRange;
        private string _sourceNumber;
        private string _orderNumber;
        private string _itemName;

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

        /// <summary>
        /// AutoSuggest and SuggestToLocation are not query filters; Save passes them only to the
        /// parent's MergeItems.
        /// </summary>
        private bool _autoSuggest;
        private bool _showAvailableOnly;
        private bool _showOnlyAvailableInStock;
        private bool _suggestToLocation;
        /// <summary>
        /// Set to true when a preset location is loaded and reset to false on clear; Save sends it
        /// to both the query and MergeItems.
        /// </summary>
        private bool _filterByPresetLocation;
        /// <summary>
        /// When this has a value before InitData runs, the panel starts with that location and its
        /// warehouse already selected.
        /// </summary>
        private long? _inventoryLocationId;

        private ObservableRangeCollection<PalletListDto> _pallets;
        private PalletListDto _selectedPallet;
        #endregion
        #region Constructor 

        public LocationMovementAddItemsDetailedPanelViewModel(
            IValidationManager validationManager,
            MireDex.Client.Utils.ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            CompanySettingsProvider companySettingsProvider,
            WarehouseService warehouseService,
            InventoryLocationService inventoryLocationService,
            ItemClassService itemClassService,
            BrandService brandService,
            CategoryService categoryService,
            DepartmentService departmentService,
            MovementService movementService,
            PalletService palletService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _companySettingsProvider = companySettingsProvider;
            _warehouseService = warehouseService;
            _inventoryLocationService = inventoryLocationService;
            _itemClassService = itemClassService;
            _brandService = brandService;
            _categoryService = categoryService;
            _departmentService = departmentService;
            _movementService = movementService;
            _palletService = palletService;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each search command returns true when the service returned at least one row for the
        /// requested page.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand(
            () => SearchWarehouseByNameCommand,
            SearchWarehouses);

        public AsyncDelegateCommand<SearchFilterModel> SearchLocationsCommand => GetAsyncCommand(
            () => SearchLocationsCommand,
            SearchLocations);

        public AsyncDelegateCommand<SearchFilterModel> SearchPalletsCommand => GetAsyncCommand(() => SearchPalletsCommand, SearchPalletsAsync);

        #endregion

        #region Properties

        /// <summary>
        /// The setter always wraps the value in a new weak reference, so assigning null leaves a
        /// reference with no target rather than a null field.
        /// </summary>
        public LocationMovementListViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<LocationMovementListViewModel>(value);
        }

        public DateRange DateRange
        {
            get => _dateRange;
            private set => _dateRange = value;
        }

        public string SourceNumber
        {
            get => _sourceNumber;
            private set => _sourceNumber = value;
        }

        public string OrderNumber
        {
            get => _orderNumber;
            private set => _orderNumber = value;
        }

        public string ItemName
        {
            get => _itemName;
            set => Set(() => ItemName, ref _itemName, value);
        }

        /// <summary>
        /// Plain auto-property with no change notification; a clear replaces it with an empty list.
        /// </summary>
        public IList<ItemLocationPairDto> ItemLocations { get; set; }
        
        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set => Set(() => Warehouses, ref _warehouses, value);
        }

        public WarehouseDto SelectedWarehouse
        {
            get => _selectedWarehouse;
            set => Set(() => SelectedWarehouse, ref _selectedWarehouse, value);
        }

        public ObservableRangeCollection<InventoryLocationDto> Locations
        {
            get => _locations;
            set => Set(() => Locations, ref _locations, value);
        }

        public InventoryLocationDto SelectedLocation
        {
            get => _selectedLocation;
            set => Set(() => SelectedLocation, ref _selectedLocation, value);
        }

        public ObservableRangeCollection<NameDescriptionDto> ItemClasses
        {
            get => _itemClasses;
            set => Set(() => ItemClasses, ref _itemClasses, value);
        }

        public ObservableRangeCollection<NameDescriptionDto> SelectedItemClasses
        {
            get => _selectedItemClasses;
            set => Set(() => SelectedItemClasses, ref _selectedItemClasses, value);
        }

        public ObservableRangeCollection<BrandDto> Brands
        {
            get => _brands;
            set => Set(() => Brands, ref _brands, value);
        }

        public ObservableRangeCollection<BrandDto> SelectedBrands
        {
            get => _selectedBrands;
            set => Set(() => SelectedBrands, ref _selectedBrands, value);
        }

        public ObservableRangeCollection<CategoryDto> Categories
        {
            get => _categories;
            set => Set(() => Categories, ref _categories, value);
        }

        public ObservableRangeCollection<CategoryDto> SelectedCategories
        {
            get => _selectedCategories;
            set => Set(() => SelectedCategories, ref _selectedCategories, value);
        }

        public ObservableRangeCollection<NameDto> Departments
        {
            get => _departments;
            set => Set(() => Departments, ref _departments, value);
        }

        public ObservableRangeCollection<NameDto> SelectedDepartments
        {
            get => _selectedDepartments;
            set => Set(() => SelectedDepartments, ref _selectedDepartments, value);
        }

        public ObservableRangeCollection<PalletListDto> Pallets
        {
            get => _pallets;
            set => Set(() => Pallets, ref _pallets, value);
        }

        public PalletListDto SelectedPallet
        {
            get => _selectedPallet;
            set => Set(() => SelectedPallet, ref _selectedPallet, value);
        }

        public bool AutoSuggest
        {
            get => _autoSuggest;
            set => Set(() => AutoSuggest, ref _autoSuggest, value);
        }

        public bool ShowAvailableOnly
        {
            get => _showAvailableOnly;
            set => Set(() => ShowAvailableOnly, ref _showAvailableOnly, value);
        }

        public bool ShowOnlyAvailableInStock
        {
            get => _showOnlyAvailableInStock;
            set => Set(() => ShowOnlyAvailableInStock, ref _showOnlyAvailableInStock, value);
        }

        public bool SuggestToLocation
        {
            get => _suggestToLocation;
            set => Set(() => SuggestToLocation, ref _suggestToLocation, value);
        }

        public bool FilterByPresetLocation
        {
            get => _filterByPresetLocation;
            set => Set(() => FilterByPresetLocation, ref _filterByPresetLocation, value);
        }

        public long? InventoryLocationId
        {
            get => _inventoryLocationId;
            set => Set(() => InventoryLocationId, ref _inventoryLocationId, value);
        }

        /// <summary>
        /// Stores the inverse of the company setting and is passed to the warehouse search. For
        /// example, if the setting shows sales-type stores, this is false.
        /// </summary>
        protected bool ExcludeSalesTypeInAllocationStores { get; set; }
        
        #endregion

        #region Protected Methods

        /// <summary>
        /// Settings are read before the dictionaries so that the warehouse filter and the
        /// available-only default exist before any search runs. The base initialization runs last,
        /// and the method then reports success.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            var companySettings = await _companySettingsProvider.Get();

            ExcludeSalesTypeInAllocationStores = !companySettings.ShowSalesTypeStoreInAllocationStoreDropdown;
            ShowAvailableOnly = companySettings.ShowAvailableOnlyItemsOnMovement;

            // The Id -1 entry goes to the end of the list. When the user picks it, Save sends -1
            // with the other ids. For example, choosing class 4 and "NO Item Class" yields the
            // list 4, -1.
            var itemClasses = (await _itemClassService.GetAll()).ToList();
            itemClasses.Add(new ItemClassDto
            {
                Id = -1,
                Name = "NO Item Class"
            });

            ItemClasses = new ObservableRangeCollection<NameDescriptionDto>(itemClasses);

            var brands = (await _brandService.GetAll()).ToList();
            brands.Add(new BrandDto
            {
                Id = -1,
                Name = "NO Brand"
            });

            Brands = new ObservableRangeCollection<BrandDto>(brands);

            var categories = (await _categoryService.GetAll(false, false)).ToList();
            categories.Add(new CategoryDto
            {
                Id = -1,
                Name = "NO Category"
            });

            Categories = new ObservableRangeCollection<CategoryDto>(categories);

            // The department list is built from a default filter, and the extra entry is a
            // DepartmentDto. The whole list is then exposed as NameDto items.
            var departments = (await _departmentService.Search(new DepartmentsFilter())).ToList();
            departments.Add(new DepartmentDto()
            {
                Id = -1,
                Name = "NO Department"
            });

            Departments = new ObservableRangeCollection<NameDto>(departments);

            await base.InitializeInternal();
            return true;
        }

        /// <summary>
        /// Writes the backing field and raises the notification by hand, which skips the property
        /// setter. The default warehouse is set first so that a preset location, loaded next, can
        /// replace it.
        /// </summary>
        protected override async Task InitData(object param)
        {
            _selectedWarehouse = await _warehouseService.GetDefaultByUser();
            RaisePropertyChanged(() => SelectedWarehouse);
            if (_inventoryLocationId.HasValue)
            {
                await SetSelectedLocation();
            }
            
        }
        /// <summary>
        /// Resets every filter for the next use. Warehouse is cleared through its field with a
        /// manual notification, and SuggestToLocation returns to true.
        /// </summary>
        protected override void ClearDataInternal()
        {
            SelectedPallet = null;
            DateRange = null;
            SourceNumber = null;
            ItemName = null;

            _selectedWarehouse = null;
            RaisePropertyChanged(nameof(SelectedWarehouse));

            SelectedItemClasses = null;
            SelectedDepartments = null;
            SelectedCategories = null;
            SelectedBrands = null;
            SelectedLocation = null;
            // Assigns the property to itself, so the current value, first taken from company
            // settings, survives a clear.
            ShowAvailableOnly = ShowAvailableOnly;
            AutoSuggest = false;
            SuggestToLocation = true;
            FilterByPresetLocation = false;
            ItemLocations =                new List<ItemLocationPairDto>();
        }

        /// <summary>
        /// Each selection collection becomes a list of its non-null ids. A null collection yields
        /// null rather than an empty list, and an empty collection yields an empty list.
        /// </summary>
        protected override async Task Save()
        {
            // Pallet, warehouse and location are sent as nullable ids, so anything left unselected
            // reaches the service as null.
            IList<LocationMovementListItemDto> items = await _movementService.GetItemLocationsForAdd(DateRange?.StartDate, DateRange?.EndDate, SourceNumber, OrderNumber,
                SelectedWarehouse?.Id, SelectedLocation?.Id, SelectedItemClasses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(), SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                SelectedDepartments?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(), ShowAvailableOnly, ShowOnlyAvailableInStock, FilterByPresetLocation, ItemName, SelectedPallet?.Id);
            
            // If the parent has been collected or was never set, the query results are dropped and
            // only the base save runs.
            if (_parentViewModel?.Target != null)
            {
                _parentViewModel.Target.MergeItems(items, AutoSuggest, SuggestToLocation, FilterByPresetLocation, InventoryLocationId);
            }
            await base.Save();
        }

        #endregion

        #region Command Executes

        /// <summary>
        /// A Skip of 0 starts a new result set and replaces the collection. Any later page is
        /// appended, so a Skip 0 call must come first, because Warehouses starts out null.
        /// </summary>
        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            // The name filter comes from the search model, and the setting-derived exclusion flag
            // is the third argument.
            var warehouses = await _warehouseService.Search(filter.GetNameFilter(), false, ExcludeSalesTypeInAllocationStores, false);
            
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
        /// Location search is limited to the selected warehouse; with no warehouse selected,
        /// WarehouseId is null. Paging follows the same replace-or-append rule as the warehouse
        /// search.
        /// </summary>
        private async Task<bool> SearchLocations(SearchFilterModel filter)
        {
            var locations = await _inventoryLocationService.SearchForReceive(
                new InventoryReceiveLocationFilter
                {
                    Name = filter.Search,
                    WarehouseId = SelectedWarehouse?.Id,
                    Skip = filter.Skip,
                    Take = filter.Take
                });
            if (filter.Skip == 0)
            {
                Locations = new ObservableRangeCollection<InventoryLocationDto>(locations);
            }
            else
            {
                Locations.AddRange(locations);
            }
            return locations.Any();
        }

        /// <summary>
        /// Callers must check that _inventoryLocationId has a value. If the location is not found,
        /// nothing changes and the default warehouse stays selected.
        /// </summary>
        private async Task SetSelectedLocation()
        {
            var location = await _inventoryLocationService.LoadById(_inventoryLocationId.Value);
            if (location != null)
            {
                // Reads WarehouseId.Value, so a loaded location is expected to carry a warehouse
                // id. If the warehouse lookup returns null, the current warehouse is kept.
                var warehouse = await _warehouseService.Get(location.WarehouseId.Value);
                if (warehouse != null)
                {
                    _selectedWarehouse = warehouse;
                    this.RaisePropertyChanged(nameof(SelectedWarehouse));
                }
                // The location list is replaced with just this location, so the picker contains
                // the selected item. Fields are assigned before the notifications are raised.
                _locations = new ObservableRangeCollection<InventoryLocationDto>() { location };
                _selectedLocation = location;
                RaisePropertyChanged(() => SelectedLocation);
                RaisePropertyChanged(() => Locations);
                _filterByPresetLocation = true;
                RaisePropertyChanged(() => FilterByPresetLocation);
            }
        }
        /// <summary>
        /// Pallet search is limited to the selected warehouse and always leaves out shipped
        /// pallets. Pages are replaced when Skip is 0 and appended otherwise.
        /// </summary>
        private async Task<bool> SearchPalletsAsync(SearchFilterModel filter)
        {
            var f = new PalletFilter
            {
                Name = filter.Search,
                WarehouseId = SelectedWarehouse?.Id,
                SkipShipped = true,
                Skip = filter.Skip,
                Take = filter.Take
            };
            var result = await _palletService.Search(f);
            if (filter.Skip == 0)
            {
                Pallets = new ObservableRangeCollection<PalletListDto>(result);
            }
            else
            {
                Pallets.AddRange(result);
            }
            return result.Any();
        }
        #endregion
    }
}
