/*
 * Backs a picker dialog that searches the locations of one warehouse by name and returns the
 * chosen row through the dialog container. The warehouse comes from the WarehouseId view parameter
 * and stays fixed, and SearchQuery is the only filter the user edits. The rows are the DTOs
 * themselves, with no wrapping. Create opens the edit dialog for a new location in that warehouse
 * and, if one comes back, puts it first in the list and selects it.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Filter.InventoryLocation;
using OMS.Models.Shared.InventoryLocation;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Dictionary.InventoryLocation
{
    public class InventoryLocationNotFoundDialogViewModel : ListViewModel<InventoryLocationListDto,
        InventoryLocationFilter, InventoryLocationListDto>
    {
        private readonly NavigationExplorer _navigationExplorer;
        private string _searchQuery;
        /// <summary>
        /// Stays null when the WarehouseId parameter is absent, so the filter then has no
        /// warehouse.
        /// </summary>
        private long? _warehouseId;

        public InventoryLocationNotFoundDialogViewModel(ViewParams viewParams, InventoryLocationService service,
            NavigationManager navigationManager, Messenger messenger, NavigationExplorer navigationExplorer)
            : base(viewParams, service, navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
        }

        public DelegateCommand CloseDialogCommand =>
            GetCommand<DelegateCommand, BaseDialogContent>(() => CloseDialogCommand, CloseDialog);

        /// <summary>
        /// Enabled only when the selected row has an id. OnSelectedModelChanged refreshes this
        /// state.
        /// </summary>
        public DelegateCommand AddToOrderCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => AddToOrderCommand, AddToOrder, CanAddToOrder);

        public DelegateCommand CreateCommand => GetCommand(() => CreateCommand, Create);

        public string SearchQuery { get => _searchQuery; set { _searchQuery = value; RaisePropertyChanged(() => SearchQuery); } }

        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<long>("WarehouseId"))
            {
                _warehouseId = ViewParams.Get<long>("WarehouseId");
            }
        }

        protected override void ApplySearchParams()
        {
            Filter.Name = SearchQuery;
            Filter.WarehouseId = _warehouseId;
        }

        protected override async Task ClearFilter()
        {
            // The field is set directly and then notified before the search runs again.
            _searchQuery = null;
            RaisePropertyChanged(() => SearchQuery);
            await Search(true);
        }

        protected override IEnumerable<InventoryLocationListDto> MapSearchResultToItems(
            IEnumerable<InventoryLocationListDto> items)
        {
            return items;
        }

        protected override void OnSelectedModelChanged()
        {
            // Rechecks the commands on every selection change, so AddToOrder follows the current
            // row.
            this.RaiseCanExecuteChanged();
        }

        private void AddToOrder(BaseDialogContent content)
        {
            // Returns the selected DTO. CloseDialog returns null instead, so the caller can tell a
            // cancel from a pick, and a null content does nothing.
            content?.DialogContainer.SetResult(SelectedModel);
        }

        private bool CanAddToOrder(BaseDialogContent content) => SelectedModel?.Id.HasValue ?? false;

        private void CloseDialog(BaseDialogContent content)
        {
            content?.DialogContainer.SetResult(null);
        }

        private void Create()
        {
            // A null Id makes the edit form create a new location, and InputParameter prefills the
            // warehouse.
            ViewParams["Id"] = null;
            ViewParams["InputParameter"] = _warehouseId;
            // The "as" cast yields null when the dialog returns nothing or a value of another
            // type, and nothing is added then.
            var newInventoryLocation = _navigationExplorer.ShowInventoryLocationEditDialog().OutputResult as InventoryLocationEditDto;
            if (newInventoryLocation is not null)
            {
                var newItem = new InventoryLocationListDto
                {
                    Id = newInventoryLocation.Id,
                    Name = newInventoryLocation.Name,
                    WarehouseId = newInventoryLocation.Warehouse.Id.Value,
                    LocationType = newInventoryLocation.LocationType,
                };
                // The new row is added locally without a new search and becomes the selection,
                // which enables AddToOrder.
                Items.Insert(0, newItem);
                SelectedModel = newItem;
            }
        }
    }
}
