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

    /// <summary>
    /// Per-warehouse stock settings for one item: safety and refill quantities, fill action,
    /// notification flags and default locations.
    /// </summary>
    public class ItemWarehouseSettingViewModel : EditViewModel<WarehouseItemDto>
    {
        private readonly InventoryLocationsManager _inventoryLocationsManager;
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
        /// Zero is allowed here, unlike packaging values; null is accepted too, as no rule requires
        /// a value.
        /// </summary>
        [NotNegativeRule]
        public decimal? SafetyStockQty => Model.SafetyStockQty;

        [NotNegativeRule]
        public decimal? ReFillStockQty => Model.ReFillStockQty;

        public FillItemStockAction SelectedFillStockAction => Model.FillStockAction;

        public bool ExcludeItemForCurrentStoreOnPOSnMobile => Model.ExcludeItemForCurrentStoreOnPOSnMobile;
        public bool NotNotifyLowStock => Model.NotNotifyLowStock;

        public InventoryLocationDto DefaultPickLocation => Model.DefaultPickLocation;
        public InventoryLocationDto DefaultReceiveLocation => Model.DefaultReceiveLocation;
        public InventoryLocationDto DefaultMovementLocation => Model.DefaultMovementLocation;
        public InventoryLocationDto DefaultCustomerCreditLocation => Model.DefaultCustomerCreditLocation;
        public InventoryLocationDto DefaultAdjustmentLocation => Model.DefaultAdjustmentLocation;
        public InventoryLocationDto DefaultCheckStockLocation => Model.DefaultCheckStockLocation;

        public ObservableRangeCollection<InventoryLocationDto> Locations { get => _locations; set => SetProperty(() => Locations, ref _locations, value); }

        public decimal? ReplenishmentQty => Model.ReplenishmentQty;

        /// <summary>
        /// Location search for the default-location pickers, scoped to the edited item and this
        /// warehouse row.
        /// </summary>
        private async Task<bool> LoadLocationItemsByName(SearchFilterModel filter)
        {
            // Needs ParentViewModel set, as the item id comes from the parent editor.
            IList<InventoryLocationDto> items = await _inventoryLocationsManager.SearchForReceive(filter, ParentViewModel.Model.Id,
                null, Model.Id, null, null, false);

            // The first page replaces the list; later pages are appended, so searching with a new
            // term must start at Skip 0.
            if (filter.Skip == 0)
            {
                Locations = new ObservableRangeCollection<InventoryLocationDto>(items);
            }
            else
            {
                Locations.AddRange(items);
            }

            // An empty page tells the paging command that no more locations remain.
            return items.Any();
        }
    }
}
