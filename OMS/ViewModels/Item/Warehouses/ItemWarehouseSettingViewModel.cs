/*
 * Edit row for one warehouse's settings of an item, backed by a WarehouseItemDto. Name, available
 * quantity, unit abbreviation and replenishment quantity are read-only. The stock quantities, fill
 * action, two flags and six default locations are editable and written straight to the DTO. Each
 * location setter also copies the chosen location's Id into the DTO's matching id field. Location
 * choices come from LoadLocationItemsByNameCommand, which pages results from
 * InventoryLocationsManager scoped by the parent editor's model id and this row's Model.Id, so
 * ParentViewModel must be set before searching.
 */
namespace OMS.ViewModels.Item.Warehouses
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using MireDex.Client.Commands;
    using MireDex.Client.Utils;
    using OMS.Attributes;
    using OMS.Domain.Models.Filter;
    using OMS.Managers.InventoryLocations;
    using OMS.Models.Shared.InventoryLocation;
    using OMS.Models.Shared.Warehouse;
    using OMS.Shared.Common.Enums.Item;
    using OMS.Utils;
    using OMS.Utils.Helpers.Messenger;
    using OMS.ViewModels.Core.Attributes;
    using OMS.ViewModels.Core.Base;
    using OMS.ViewModels.Core.Navigation;
    using OMS.ViewModels.Core.Validation;
    using OMS.Shared.Common;

    public class ItemWarehouseSettingViewModel : EditViewModel<WarehouseItemDto>
    {
        /// <summary>
        /// Used only by the location search.
        /// </summary>
        private readonly InventoryLocationsManager _inventoryLocationsManager;
        /// <summary>
        /// The parent is held through WeakReferenceEx, and the getter returns null when none was
        /// set.
        /// </summary>
        private WeakReferenceEx<ItemEditViewModel> _parentViewModel;
        private ObservableRangeCollection<InventoryLocationDto> _locations;

        public ItemWarehouseSettingViewModel(
            IValidationManager validationManager, 
            ViewParams viewParams, 
            NavigationManager navigationManager,
            Messenger messenger, InventoryLocationsManager inventoryLocationsManager)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _inventoryLocationsManager = inventoryLocationsManager;
        }

        /// <summary>
        /// No can-execute delegate is given, so the command is always enabled.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> LoadLocationItemsByNameCommand =>
            GetAsyncCommand((() => LoadLocationItemsByNameCommand), LoadLocationItemsByName,
            null);

        public ItemEditViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ItemEditViewModel>(value);
        }

        public string Name => Model.Name;
        public decimal? AvailableQty => Model.AvailableQty;
        public string UnitOfMeasureAbbreviation => Model.UnitOfMeasureAbbreviation;

        /// <summary>
        /// Both stock quantities carry NotNegativeRule independently; no rule here compares safety
        /// stock with refill stock.
        /// </summary>
        [NotNegativeRule]
        public decimal? SafetyStockQty { get => Model.SafetyStockQty; set => SetProperty(() => SafetyStockQty, () => Model.SafetyStockQty, Model, value); }

        [NotNegativeRule]
        public decimal? ReFillStockQty { get => Model.ReFillStockQty; set => SetProperty(() => ReFillStockQty, () => Model.ReFillStockQty, Model, value); }

        /// <summary>
        /// The fill action has no validation rule; any enum value is stored as given.
        /// </summary>
        public FillItemStockAction SelectedFillStockAction { get => Model.FillStockAction; set => SetProperty(() => SelectedFillStockAction, () => Model.FillStockAction, Model, value); }

        public bool ExcludeItemForCurrentStoreOnPOSnMobile { get => Model.ExcludeItemForCurrentStoreOnPOSnMobile; set => SetProperty(() => ExcludeItemForCurrentStoreOnPOSnMobile, () => Model.ExcludeItemForCurrentStoreOnPOSnMobile, Model, value); }
        public bool NotNotifyLowStock { get => Model.NotNotifyLowStock; set => SetProperty(() => NotNotifyLowStock, () => Model.NotNotifyLowStock, Model, value); }

        // A picked default location is stored with its id, which the saved row carries beside it.
        public InventoryLocationDto DefaultPickLocation { get => Model.DefaultPickLocation; set { if (SetProperty(() => DefaultPickLocation, () => Model.DefaultPickLocation, Model, value)) Model.DefaultPickLocationId = value?.Id; } }
        /// <summary>
        /// This follows the same pattern as the pick location: the id is updated only when
        /// SetProperty reports a change. Picking a location with Id 7 stores 7, and clearing the
        /// selection stores null.
        /// </summary>
        public InventoryLocationDto DefaultReceiveLocation { get => Model.DefaultReceiveLocation; set { if (SetProperty(() => DefaultReceiveLocation, () => Model.DefaultReceiveLocation, Model, value)) Model.DefaultReceiveLocationId = value?.Id; } }
        public InventoryLocationDto DefaultMovementLocation { get => Model.DefaultMovementLocation; set { if (SetProperty(() => DefaultMovementLocation, () => Model.DefaultMovementLocation, Model, value)) Model.DefaultMovementLocationId = value?.Id; } }
        public InventoryLocationDto DefaultCustomerCreditLocation { get => Model.DefaultCustomerCreditLocation; set { if (SetProperty(() => DefaultCustomerCreditLocation, () => Model.DefaultCustomerCreditLocation, Model, value)) Model.DefaultCustomerCreditLocationId = value?.Id; } }
        public InventoryLocationDto DefaultAdjustmentLocation { get => Model.DefaultAdjustmentLocation; set { if (SetProperty(() => DefaultAdjustmentLocation, () => Model.DefaultAdjustmentLocation, Model, value)) Model.DefaultAdjustmentLocationId = value?.Id; } }
        public InventoryLocationDto DefaultCheckStockLocation { get => Model.DefaultCheckStockLocation; set { if (SetProperty(() => DefaultCheckStockLocation, () => Model.DefaultCheckStockLocation, Model, value)) Model.DefaultCheckStockLocationId = value?.Id; } }

        /// <summary>
        /// A single list receives every search result, first page replacing and later pages
        /// appending.
        /// </summary>
        public ObservableRangeCollection<InventoryLocationDto> Locations { get => _locations; set => SetProperty(() => Locations, ref _locations, value); }

        /// <summary>
        /// Only read here; nothing in this view model changes it.
        /// </summary>
        public decimal? ReplenishmentQty => Model.ReplenishmentQty;

        private async Task<bool> LoadLocationItemsByName(SearchFilterModel filter)
        {
            // Passes the parent editor's model id and this row's Model.Id, with the remaining
            // arguments fixed. A null ParentViewModel throws here.
            IList<InventoryLocationDto> items = await _inventoryLocationsManager.SearchForReceive(filter, ParentViewModel.Model.Id,
                null, Model.Id, null, null, false);

            // With Take 20, Skip 0 replaces Locations and Skip 20 appends the next page.
            if (filter.Skip == 0)
            {
                Locations = new ObservableRangeCollection<InventoryLocationDto>(items);
            }
            else
            {
                Locations.AddRange(items);
            }

            // Returns false once a page comes back empty.
            return items.Any();
        }
    }
}
