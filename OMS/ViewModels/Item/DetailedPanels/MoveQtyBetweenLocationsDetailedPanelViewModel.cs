/*
 * Lets the user move quantities of one item from several source locations into one destination
 * location within a chosen warehouse. InitData shows the item's name and description and presets
 * the company default warehouse. Each source row is a MoveQtyBetweenLocationsItemViewModel added
 * through AddLocationFromCommand once a warehouse is set. Rows keep a weak link back to this
 * panel, call Exists and RemoveLocationFromItem on it, and make it re-evaluate its commands when
 * they change. Save sends only rows with a location and a positive quantity to the item service,
 * then closes through CloseViewAction.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item;
using OMS.Models.Shared;
using OMS.Models.Shared.Filter.InventoryLocation;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.ObjectModel;

namespace OMS.ViewModels.Item.DetailedPanels
{
    public class MoveQtyBetweenLocationsDetailedPanelViewModel : DetailedPanelViewModel<ItemListModel>
    {
        private readonly WarehouseService _warehouseService;
        private readonly InventoryLocationService _locationService;
        private readonly ItemService _itemService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private string _name;
        private string _description;
        /// <summary>
        /// _warehouses and _locations are replaced when a search asks for the first page and
        /// appended to on later pages.
        /// </summary>
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private WarehouseDto _selectedWarehouse;
        private ObservableRangeCollection<InventoryLocationDto> _locations;
        /// <summary>
        /// Created only in ClearDataInternal; Exists, RemoveLocationFromItem and
        /// AddLocationFromItem use it without a null check, so it must exist before rows are
        /// handled.
        /// </summary>
        private ObservableCollection<MoveQtyBetweenLocationsItemViewModel> _locationsFromItems;
        private InventoryLocationDto _selectedLocationTo;

        public MoveQtyBetweenLocationsDetailedPanelViewModel(IValidationManager validationManager,
            ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
            WarehouseService warehouseService, InventoryLocationService locationService, ItemService itemService,
            CompanySettingsProvider companySettingsProvider)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _warehouseService = warehouseService;
            _locationService = locationService;
            _itemService = itemService;
            _companySettingsProvider = companySettingsProvider;
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehouses);
        public AsyncDelegateCommand<SearchFilterModel> SearchLocationsByNameCommand => GetAsyncCommand(() => SearchLocationsByNameCommand, SearchLocationsByName);
        /// <summary>
        /// Enabled through CanAddLocationFromItem, so rows can be added only after a warehouse is
        /// chosen.
        /// </summary>
        public SimpleAsyncDelegateCommand AddLocationFromCommand => GetAsyncCommand(() => AddLocationFromCommand, AddLocationFromItem, CanAddLocationFromItem);

        public string Name => _name;
        public string Description => _description;
        public ObservableRangeCollection<WarehouseDto> Warehouses => _warehouses;
        [RequiredRule]
        public WarehouseDto SelectedWarehouse
        {
            get => _selectedWarehouse;
            set => SetProperty(() => SelectedWarehouse, ref _selectedWarehouse, value);
        }

        /// <summary>
        /// Picks the warehouse's default purchase-primary location for this item as the
        /// destination, taking the first result or null when none comes back, and clears it when no
        /// warehouse is set.
        /// </summary>
        private async void PresetLocationTo()
        {
            if (SelectedWarehouse == null)
            {
                _selectedLocationTo = null;
                return;
            }

            var locationsTo = await _locationService.LoadDefaultByWarehouse(SelectedWarehouse.Id.Value,
                new List<long>() { Model.Id.Value }, InventoryLocationsUsingType.PurchasePrimary);

            _selectedLocationTo = locationsTo?.FirstOrDefault();
        }
        public ObservableRangeCollection<InventoryLocationDto> Locations => _locations;
        public ObservableCollection<MoveQtyBetweenLocationsItemViewModel> LocationsFromItems => _locationsFromItems;
        [RequiredRule]
        public InventoryLocationDto SelectedLocationTo { get => _selectedLocationTo; set => SetProperty(() => SelectedLocationTo, ref _selectedLocationTo, value); }

        /// <summary>
        /// Tells whether another row already uses this row's source location; the row itself is
        /// skipped by reference, and a row without a location id never counts. Example: rows A and
        /// B both on location 7 gives true for A.
        /// </summary>
        public bool Exists(MoveQtyBetweenLocationsItemViewModel current)
        {
            if (current?.SelectedLocation?.Id == null)
            {
                return false;
            }

            return LocationsFromItems
                .Where(x => x != current && x.SelectedLocation != null)
                .ToList()
                .Any(x => x.SelectedLocation.Id == current.SelectedLocation.Id);
        }

        public void RemoveLocationFromItem(MoveQtyBetweenLocationsItemViewModel model)
        {
            // Removing a row can change whether save is allowed, so commands are re-evaluated.
            LocationsFromItems.Remove(model);
            RaiseCanExecuteChanged();
        }

        protected override async void InitData(ItemListModel param)
        {
            // A null param resets the panel instead of loading an item.
            if (param == null)
            {
                ClearDataInternal();
                return;
            }
            Wait(true);
            Model = param;

            _name = Model.DisplayName;
            _description = Model.Description;
            RaisePropertyChanged(() => Name);
            RaisePropertyChanged(() => Description);

            // The warehouse starts as the company default, set through its setter so the box shows it.
            SelectedWarehouse = (await _companySettingsProvider.Get()).DefaultWarehouse;
            Wait(false);
        }

        /// <summary>
        /// Writes the backing fields directly and starts an empty row list, so each change
        /// notification is raised by hand.
        /// </summary>
        protected override void ClearDataInternal()
        {
            _selectedWarehouse = null;
            _selectedLocationTo = null;
            _locationsFromItems = new ObservableCollection<MoveQtyBetweenLocationsItemViewModel>();
            RaisePropertyChanged(() => SelectedWarehouse);
            RaisePropertyChanged(() => SelectedLocationTo);
            RaisePropertyChanged(() => LocationsFromItems);
        }

        /// <summary>
        /// Skip 0 replaces Warehouses and later pages are appended; the result says whether this
        /// page had any warehouses. Example: Skip 20 with no results adds nothing and returns
        /// false.
        /// </summary>
        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            var warehouses = (await _warehouseService.Search(filter.GetNameFilter())).ToArray();
            if (filter.Skip == 0)
            {
                _warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
                RaisePropertyChanged(() => Warehouses);
            }
            else
            {
                Warehouses.AddRange(warehouses);
            }

            return warehouses.Any();
        }

        /// <summary>
        /// Searches this item's locations in the selected warehouse, including ones where it has
        /// zero quantity; without a warehouse it returns false and leaves Locations unchanged.
        /// </summary>
        private async Task<bool> SearchLocationsByName(SearchFilterModel obj)
        {
            if (SelectedWarehouse?.Id == null)
            {
                return false;
            }

            var filter = new InventoryReceiveLocationFilter
            {
                ItemId = Model.Id,
                WarehouseId = SelectedWarehouse?.Id,
                Name = obj.Search,
                ShowWithZeroQty = true,
                Skip = obj.Skip,
                Take = obj.Take
            };

            var locations = await _locationService.SearchForMove(filter);
            if (filter.Skip > 0)
            {
                Locations.AddRange(locations);
            }
            else
            {
                _locations = new ObservableRangeCollection<InventoryLocationDto>(locations);
                RaisePropertyChanged(() => Locations);
            }

            return locations.Any();
        }


        private bool CanAddLocationFromItem()
        {
            return SelectedWarehouse != null;
        }

        /// <summary>
        /// Builds a new row from the container with an empty model and a link back here, and seeds
        /// its choices with a copy of the current Locations. The row joins the list only after
        /// Initialize completes.
        /// </summary>
        private async Task AddLocationFromItem()
        {
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<MoveQtyBetweenLocationsItemViewModel>();
            vm.Model = new MoveQtyBetweenLocationsItemModel();
            vm.ParentViewModel = this;

            if (Locations != null)
            {
                vm.Locations = new ObservableRangeCollection<InventoryLocationDto>(Locations);
            }

            await vm.Initialize();
            LocationsFromItems.Add(vm);
        }

        /// <summary>
        /// Needs the base checks, at least one row, and no row with errors; a null row list counts
        /// as no rows.
        /// </summary>
        protected override bool CanSave()
        {
            return base.CanSave() && LocationsFromItems is { Count: > 0 } &&
                   LocationsFromItems.All(x => !x.HasErrors);
        }
        async protected override Task Save()
        {
            // Rows with no location or a quantity that is null or not above zero are dropped.
            // Example: rows (location 3, qty 5) and (location 4, no qty) give one QtyModel with Id
            // 3 and Qty 5.
            var saveData = LocationsFromItems
                .Where(c => c.SelectedLocation != null && c.MoveQty > 0)
                .Select(x => new QtyModel { Id = x.SelectedLocation.Id, Qty = x.MoveQty });

            // The item id and destination id must have values here; the after-save step passes
            // SavedData to CloseViewAction when one is set.
            await this.SaveMethod(() => _itemService.MoveQtyBetweenLocations(Model.Id.Value, SelectedLocationTo.Id.Value, saveData),
                vm => vm.CloseViewAction?.Invoke(vm.SavedData));
        }

        /// <summary>
        /// Result of the last save call; handed to CloseViewAction.
        /// </summary>
        public object SavedData { get; private set; }

        /// <summary>
        /// Set by the host to be told, with the saved data, that the view should close.
        /// </summary>
        public Action<object> CloseViewAction { get; set; }

        /// <summary>
        /// Runs a save call with the wait indicator on and keeps its result in SavedData, then
        /// closes the panel and raises Saved as the base Save does, and runs the after-save step.
        /// </summary>
        private async Task SaveMethod<TResult>(Func<Task<TResult>> save, Action<MoveQtyBetweenLocationsDetailedPanelViewModel> afterSave)
        {
            Wait(true);
            // If the save call throws, finally still turns the indicator off, and the exception
            // skips base.Save and the after-save step.
            try
            {
                SavedData = await save();
            }
            finally
            {
                Wait(false);
            }

            await base.Save();
            afterSave(this);
        }
    }
}
