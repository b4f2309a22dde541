/*
 * Backs a panel that collects search criteria for items to add to an inventory count order and
 * turns them into order items. InitData loads the lookup lists (brands, categories, departments,
 * the parent warehouse's locations, pallets and item classes) and builds the active-state choices.
 * Save packs the selections into an InventoryCountOrderSearchItemFilter and asks
 * InventoryCountService to create items. It then hands the results to the parent edit view model.
 * The parent must be assigned before InitData or Save runs, since both read its Warehouse, and
 * ClearDataInternal resets the selections to their defaults between uses.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Dictionaries.FreightPacking;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Filter.FreightPacking;
using OMS.Models.Shared.InventoryCount.Edit.Search;
using OMS.Models.Shared.InventoryLocation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.InventoryCount;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Interfaces;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Remote.Services;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Filter.Vendor;

namespace OMS.ViewModels.InventoryCount.Edit.Panels
{
    public class InventoryCountOrderAddItemsPanelViewModel : DetailedPanelViewModel
    {
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly InventoryLocationService _inventoryLocationService;
        private readonly InventoryCountService _service;
        private readonly FreightPackingService _freightPackingService;
        private readonly DepartmentService _departmentService;
        private readonly VendorService _vendorService;
        private readonly ItemClassService _itemClassService;
        private readonly MessageDialog _messageDialog;
        /// <summary>
        /// Holds the owning edit view model through WeakReferenceEx; ParentViewModel returns null
        /// until a value has been assigned.
        /// </summary>
        private WeakReferenceEx<InventoryCountOrderEditViewModel> _parentViewModel;
        private bool _onlyInStock;
        /// <summary>
        /// Holds either an ActiveState value or the boolean true of the "Low Safety Stock" entry,
        /// so Save tests its type before using it.
        /// </summary>
        private KeyValuePair<string, object> _selectedActiveState;
        private bool _includeAllBrands;
        private ObservableCollection<BrandDto> _brands;
        private List<BrandDto> _selectedBrands;
        private bool _includeAllCategories;
        private ObservableCollection<NameDescriptionDto> _categories;
        private List<NameDescriptionDto> _selectedCategories;
        private InventoryLocationListDto _location;
        private List<InventoryLocationListDto> _filterLocations;
        private List<FreightPackingDto> _filterPallets;
        private ObservableRangeCollection<InventoryLocationListDto> _locations;
        private ObservableRangeCollection<FreightPackingDto> _pallets;
        private IList<DepartmentDto> _departments;
        private List<DepartmentDto> _selectedDepartments;
        private bool _splitByLocations;
        private DateRange _adjustmentDateRange;
        private bool _skipLocation;
        private ObservableRangeCollection<VendorListDto> _vendors;
        private VendorListDto _selectedVendor;
        private ObservableCollection<ItemClassDto> _itemClasses;
        private List<ItemClassDto> _selectedItemClasses;
        private bool _includeAllItemClasses;

        /// <summary>
        /// Pages vendor results by name for the vendor picker; see SearchVendorsByName for how
        /// pages are merged.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand
       => GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

        public InventoryCountOrderEditViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<InventoryCountOrderEditViewModel>(value);
        }

        public ObservableRangeCollection<VendorListDto> Vendors { get => _vendors; set => _vendors = value; }

        public VendorListDto SelectedVendor { get => _selectedVendor; set => SetProperty(() => SelectedVendor, ref _selectedVendor, value); }

        public List<KeyValuePair<string, object>> ActiveStates { get; set; }

        public KeyValuePair<string, object> SelectedActiveState => _selectedActiveState;

        public bool OnlyInStock { get => _onlyInStock; set => _onlyInStock = value; }

        public bool IncludeAllBrands { get => _includeAllBrands; set => _includeAllBrands = value; }

        public ObservableCollection<BrandDto> Brands { get => _brands; set => SetProperty(() => Brands, ref _brands, value); }

        public List<BrandDto> SelectedBrands { get => _selectedBrands; set => _selectedBrands = value; }

        public bool IncludeAllCategories { get => _includeAllCategories; set => _includeAllCategories = value; }

        public ObservableCollection<NameDescriptionDto> Categories { get => _categories; set => SetProperty(() => Categories, ref _categories, value); }

        public List<NameDescriptionDto> SelectedCategories { get => _selectedCategories; set => _selectedCategories = value; }

        public InventoryLocationListDto Location { get => _location; set => SetProperty(() => Location, ref _location, value); }

        /// <summary>
        /// At least one filter location is expected by the ListRequiredRule validation; an empty
        /// list here also drives PresetLocationEnabled and the no-filter flag passed in Save.
        /// </summary>
        [ListRequiredRule]
        public List<InventoryLocationListDto> FilterLocations { get => _filterLocations; set => SetProperty(() => FilterLocations, ref _filterLocations, value); }

        public List<FreightPackingDto> FilterPallets => _filterPallets;

        public DateRange AdjustmentDateRange { get => _adjustmentDateRange; set => _adjustmentDateRange = value; }

        public ObservableRangeCollection<InventoryLocationListDto> Locations { get => _locations; set => SetProperty(() => Locations, ref _locations, value); }

        public ObservableRangeCollection<FreightPackingDto> Pallets { get => _pallets; set => _pallets = value; }

        /// <summary>
        /// A preset location can only be chosen when no filter locations are picked and items are
        /// not split by location, the same emptiness test Save passes as its third service
        /// argument.
        /// </summary>
        public bool PresetLocationEnabled => (FilterLocations is null || FilterLocations.Count == 0) && !SplitByLocations;

        public bool SplitByLocations { get => _splitByLocations; set => _splitByLocations = value; }

        public IList<DepartmentDto> Departments { get => _departments; set => SetProperty(() => Departments, ref _departments, value); }

        public List<DepartmentDto> SelectedDepartments { get => _selectedDepartments; set => _selectedDepartments = value; }

        public bool IncludeAllItemClasses { get => _includeAllItemClasses; set => _includeAllItemClasses = value; }

        public ObservableCollection<ItemClassDto> ItemClasses { get => _itemClasses; set => SetProperty(() => ItemClasses, ref _itemClasses, value); }

        public List<ItemClassDto> SelectedItemClasses { get => _selectedItemClasses; set => _selectedItemClasses = value; }

        public bool SkipLocation { get => _skipLocation; set => _skipLocation = value; }

        public InventoryCountOrderAddItemsPanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            BrandService brandService,
            CategoryService categoryService,
            InventoryLocationService inventoryLocationService,
            InventoryCountService service,
            DepartmentService departmentService,
            VendorService vendorService,
            ItemClassService itemClassService,
            MessageDialog messageDialog,
            FreightPackingService freightPackingService) : base(
                validationManager,
                viewParams,
                navigationManager,
                messenger)
        {
            _brandService = brandService;
            _categoryService = categoryService;
            _inventoryLocationService = inventoryLocationService;
            _service = service;
            _departmentService = departmentService;
            _vendorService = vendorService;
            _itemClassService = itemClassService;
            _messageDialog = messageDialog;
            _freightPackingService = freightPackingService;
        }


        /// <summary>
        /// Each list is fetched in turn and wrapped in a fresh collection, so reopening the panel
        /// after ClearDataInternal reloads the lists that method set to null.
        /// </summary>
        protected override async Task InitData(object param)
        {
            InitActiveStates();

            var brands = await _brandService.GetAll();
            Brands = new ObservableCollection<BrandDto>(brands);

            var categories = await _categoryService.GetAllShort();
            Categories = new ObservableCollection<NameDescriptionDto>(categories);

            // Skip 0 with Take int.MaxValue asks for every department in a single page.
            var departments = await _departmentService.Search(new SearchFilterModel { Skip = 0, Take = int.MaxValue });
            Departments = departments.ToList();

            // Locations are limited to the parent's warehouse; a missing parent or a null
            // warehouse Id throws here instead of loading an empty list.
            var locations = await _inventoryLocationService.GetAllByWarehouse(ParentViewModel.Warehouse.Id!.Value);
            Locations = new ObservableRangeCollection<InventoryLocationListDto>(locations);

            // Only freight packings of the Pallet type are requested, with LoadQty set, again in
            // one unbounded page.
            var filter = new FreightPackingFilter
            {
                Types = new[] { FreightPackingType.Pallet },
                LoadQty = true,
                Skip = 0,
                Take = int.MaxValue
            };

            var pallets = await _freightPackingService.Search(filter);
            Pallets = new ObservableRangeCollection<FreightPackingDto>(pallets);

            var itemClasses = await _itemClassService.GetAll();
            ItemClasses = new ObservableCollection<ItemClassDto>(itemClasses);
        }

        protected override async Task Save()
        {
            // The parent is put into its waiting state for the whole request and released on both
            // the error path and the success path below.
            ParentViewModel.Wait();

            // Each selection list is reduced to the Ids that have a value, skipping entries with a
            // null Id. A null brand, category, item class or department selection stays null in
            // the filter, while location and pallet lists fall back to an empty list.
            var filter = new InventoryCountOrderSearchItemFilter
            {
                WarehouseId = ParentViewModel.Warehouse.Id,
                ActiveState = SelectedActiveState.Value is ActiveState activeState ? activeState : ActiveState.All,
                OnlyInStock = OnlyInStock,
                IncludeAllBrands = IncludeAllBrands,
                IncludeAllCategories = IncludeAllCategories,
                IncludeAllItemClasses = IncludeAllItemClasses,
                LowSafetyStock = SelectedActiveState.Value is bool lowSafetyStock && lowSafetyStock,
                BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList(),
                CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList(),
                ItemClassIds = SelectedItemClasses?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList(),
                DepartmentIds = SelectedDepartments?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList(),
                SplitByLocation = SplitByLocations,
                AdjustmentDateFrom = AdjustmentDateRange?.StartDate,
                AdjustmentDateTo = AdjustmentDateRange?.EndDate,
                FilterLocations = FilterLocations?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList() ?? new List<long>(),
                FilterPallets = FilterPallets?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList() ?? new List<long>(),
                VendorId = SelectedVendor?.Id
            };

            if (FilterLocations is not null)
            {
                // The check compares counts only: with 12 locations loaded and 12 picked, and
                // OnlyInStock off, the list is dropped. If Locations is null the lifted comparison
                // is false and the list is kept. The flag passed to the service below is computed
                // from FilterLocations, not from filter.FilterLocations, so dropping the list here
                // does not change it.
                if (FilterLocations.Count == Locations?.Count && !filter.OnlyInStock)
                    // Если выбраны все локации и поле фильтра "С остатком" не отмечено, мы убираем фильтр по локациям из запроса.  
                    filter.FilterLocations = null;
            }

            // A range with no end date becomes a single day: StartDate 3 March with no EndDate
            // sends From = To = 3 March. With no range at all both bounds end up null.
            if(AdjustmentDateRange is null || AdjustmentDateRange?.EndDate is null)              
                filter.AdjustmentDateTo = AdjustmentDateRange?.StartDate;

            // Passes the preset location Id (null if none), whether no filter locations were
            // chosen, and the SkipLocation choice alongside the filter.
            var searchResult = await _service.CreateItemsFromSearch(filter, Location?.Id, FilterLocations == null || FilterLocations.Count == 0, SkipLocation);

            // A non-empty ErrorMessage is shown as an error dialog. The method then returns
            // without adding items or calling base.Save.
            if (!string.IsNullOrEmpty(searchResult.ErrorMessage))
            {
                _messageDialog.Show(searchResult.ErrorMessage, MessageType.Error);              
                ParentViewModel.Wait(false);
                return;
            }
            
            // Items reach the parent before base.Save runs, and the waiting state is cleared in
            // between.
            ParentViewModel.AddItemsFromSearch(searchResult.Items);
            ParentViewModel.Wait(false);
            await base.Save();
        }

        /// <summary>
        /// Restores the defaults for the next use: OnlyInStock on, every include-all flag off,
        /// empty selection lists and no date range or preset location. Brands, Categories and
        /// ItemClasses are set to null so InitData fills them again. Departments, Locations,
        /// Pallets and SelectedVendor are not touched here.
        /// </summary>
        protected override void ClearDataInternal()
        {
            OnlyInStock = true;
            IncludeAllCategories = false;
            Categories = null;
            SelectedCategories = new List<NameDescriptionDto>();
            IncludeAllItemClasses = false;
            ItemClasses = null;
            SelectedItemClasses = new List<ItemClassDto>();
            IncludeAllBrands = false;
            Brands = null;
            SelectedBrands = new List<BrandDto>();
            Location = null;
            SelectedDepartments = new List<DepartmentDto>();
            SplitByLocations = false;
            FilterLocations = new List<InventoryLocationListDto>();
            AdjustmentDateRange = null;
            SkipLocation = false;
        }

        private void InitActiveStates()
        {
            // The first three entries carry ActiveState values and their display names. The fourth
            // carries the boolean true, which Save maps to the low safety stock flag.
            ActiveStates = new List<KeyValuePair<string, object>>      
            {
                new(AttributeHelper.GetDisplayName(ActiveState.Active), ActiveState.Active),
                new(AttributeHelper.GetDisplayName(ActiveState.Inactive), ActiveState.Inactive),
                new(AttributeHelper.GetDisplayName(ActiveState.All), ActiveState.All),
                new("Low Safety Stock", true)
            };

            // Both notifications are raised directly because the list and the selected entry are
            // assigned without SetProperty.
            RaisePropertyChanged(() => ActiveStates, false, true);
            // The default choice is the first entry, ActiveState.Active.
            _selectedActiveState = ActiveStates.First();
            RaisePropertyChanged(() => SelectedActiveState, false, true);
        }

        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {            
            // The name part of the incoming paging filter is turned into a vendor filter over
            // every active state, so inactive vendors are listed too.
            var vendors = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), ActiveState.All, null));

            // Skip of 0 marks a new search, so the collection is replaced and a change is raised.
            // Any later page is appended to the existing collection, which relies on a first page
            // having created it.
            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
                RaisePropertyChanged(() => Vendors);
            }
            else
            {
                Vendors.AddRange(vendors);
            }
            // Reports whether this page returned any vendors; an empty page returns false to the
            // paging command.
            return vendors.Any();
        }

    }
}
