/*
 * Drives the inventory location list screen. It loads the warehouses and preselects the user's
 * default one, copies the filter fields into an InventoryLocationFilter for the base search, and
 * wraps each result in an InventoryLocationListItemViewModel whose Selected flag feeds Print and
 * Delete. New locations open the edit form with the selected warehouse passed as InputParameter,
 * and the list reloads when the edit form broadcasts AddedNewModel. Delete asks the user first,
 * stops when the server reports a positive count for the chosen locations, and removes rows only
 * after the server deletes them. Move passes the current row to the movements screen.
 */
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.InventoryLocation;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Reports.DataSources.Label.LocationLabel;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Dictionary.InventoryLocation
{
    using Dictionary = OMS.Resources.Dictionary;
    using OMS.ViewModels.Core.Locators;

    public partial class InventoryLocationListViewModel : ListViewModel<InventoryLocationListDto, InventoryLocationFilter,
        InventoryLocationListItemViewModel>
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;
        private readonly WarehouseService _warehouseService;
        private readonly InventoryLocationService _inventoryLocationService;
        private readonly LabelPrintProvider _labelPrintProvider;
        private bool _selectAll;
        private string _name;
        private bool _showInactive;
        /// <summary>
        /// A null value means the search is not limited to one warehouse.
        /// </summary>
        private WarehouseDto _selectedWarehouse;
        private ObservableRangeCollection<WarehouseDto> _warehouses;

        public InventoryLocationListViewModel(ViewParams viewParams, NavigationManager navigationManager,
            Messenger messenger, InventoryLocationService inventoryLocationService,
            NavigationExplorer navigationExplorer, MessageDialog messageDialog, WarehouseService warehouseService, LabelPrintProvider labelPrintProvider)
            : base(viewParams, inventoryLocationService, navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;
            _warehouseService = warehouseService;
            _inventoryLocationService = inventoryLocationService;
            _labelPrintProvider = labelPrintProvider;
        } 

        /// <summary>
        /// Uses SelectedModel, the current row, and not the checked rows.
        /// </summary>
        public DelegateCommand MoveCommand =>
            GetCommand(() => MoveCommand, MoveItem);

        /// <summary>
        /// CanPrint is rechecked whenever a row's Selected flag changes, because the rows call
        /// RaiseCanExecuteChanged.
        /// </summary>
        public SimpleAsyncDelegateCommand PrintCommand =>
            GetAsyncCommand(() => PrintCommand, Print, CanPrint);

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set
            {
                _warehouses = value;
                RaisePropertyChanged(() => Warehouses);
            }
        }

        public WarehouseDto SelectedWarehouse
        {
            get => _selectedWarehouse;
            set
            {
                _selectedWarehouse = value;
                RaisePropertyChanged(() => SelectedWarehouse);
            }
        }

        public bool ShowInactive
        {
            get => _showInactive;
            set
            {
                _showInactive = value;
                RaisePropertyChanged(() => ShowInactive);
            }
        }

        public bool SelectAll => _selectAll;

        protected override async Task<bool> InitializeInternal()
        {
            // Subscribes to the edit form's save broadcast, with this view model as the recipient.
            Messenger.Register<InventoryLocationEditDto>(EventMessageTypes.AddedNewModel, AddedNewModel, this);
            var warehouses = await _warehouseService.GetAll(true);
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

            var defaultByUser = await _warehouseService.GetDefaultByUser();
            // Falls back to the first warehouse, or null when the list is empty. The backing field
            // is set directly and one notification is raised.
            _selectedWarehouse = defaultByUser ?? Warehouses.FirstOrDefault();
            RaisePropertyChanged(() => SelectedWarehouse);

            // Base initialization comes after SelectedWarehouse is set, so ApplySearchParams
            // already sees the warehouse if a search runs then.
            return await base.InitializeInternal();
        }

        protected void AddedNewModel(NameDto value)
        {
            // The message payload is ignored and the whole list reloads without being awaited.
            RefreshData().Forget();
        }

        public override string NoItemsMessage => Dictionary.l_inventoryLocationNotFound;

        protected override Task NewModel()
        {
            // The key is written only when a warehouse is selected. The edit form reads it in
            // InitViewParamsInternal.
            if (SelectedWarehouse?.Id != null)
            {
                ViewParams["InputParameter"] = SelectedWarehouse.Id.Value;
            }

            return base.NewModel();
        }

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            // These fields are set after the base settings and may override them.
            Filter.Name = Name;
            Filter.WarehouseId = SelectedWarehouse?.Id;
            Filter.ShowInactive = ShowInactive;
        }

        protected override void ShowEditDialog()
        {
            _navigationExplorer.ShowInventoryLocationEdit();
        }

        protected override Task ClearFilter()
        {
            // Clearing the warehouse widens the reload to every warehouse.
            SelectedWarehouse = null;
            Name = null;
            ShowInactive = false;
            RefreshData().Forget();

            return Task.CompletedTask;
        }

        protected override IEnumerable<InventoryLocationListItemViewModel> MapSearchResultToItems(
            IEnumerable<InventoryLocationListDto> items) =>
            items.Select(x =>
            {
                var item = DependencyLocatorBase.DependencyContainer.Resolve<InventoryLocationListItemViewModel>();
                // The parent is assigned before Model so that a selection change can reach this
                // list. Initialize is not awaited.
                item.ParentViewModel = this;
                item.Model = x;
                item.Initialize().Forget();

                return item;
            });

        protected override async Task Delete()
        {
            // Only checked rows that already have an id are deleted.
            var ids = Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id.Value).ToList();
            if (ids.Any() is false)
            {
                return;
            }

            var deleteAsk = new DialogControl<MessageBoxResult>(typeof(CustomMessageBoxControl));
            if (await deleteAsk.ShowDialog(MessageBoxButton.YesNo, "SquidERP",
                    Dictionary.m_areYouSureYouWantToDeleteLocation, false, false,
                    Dictionary.m_areYouSureYouWantToDeleteLocationSubInfo) == MessageBoxResult.Yes)
            {
                var result = await _inventoryLocationService.LoadInventoryLocationAsDefault(ids);
                // A positive count, such as 2, stops the delete. The ids go to a dialog through
                // InputModel, and IsListForm is set to true.
                if (result is not null and > 0)
                {
                    ViewParams["InputModel"] = ids;
                    ViewParams["IsListForm"] = true;
                    _navigationExplorer.ShowInventoryLocationHasDefaultMessageDialog();
                    return;
                }

                if (await _inventoryLocationService.TryDeleteLocations(ids))
                {
                    // ToList takes a snapshot, so Items can be changed inside the loop. Rows are
                    // removed only when the server reports success.
                    foreach (var item in Items.Where(x => x.Id.HasValue && ids.Contains(x.Id.Value)).ToList())
                    {
                        Items.Remove(item);
                    }
                }
                else
                {
                    _messageDialog.Show(Dictionary.m_cannotDeleteLocation);
                }
            }

            // This is reached after a No answer, a success or a failure. It is skipped when
            // nothing is checked or a positive count was returned.
            await base.Delete();
        }

        private void MoveItem()
        {
            // With no current row, both keys are set to null.
            ViewParams["InventoryLocationId"] = SelectedModel?.Id;
            ViewParams["WarehouseId"] = SelectedModel?.Model.WarehouseId;
            _navigationExplorer.ShowLocationMovements();
        }

        private async Task Print()
        {
            var selectedItems = Items.Where(x => x.Selected);
            var locationsForReport = new List<LocationLabelDataSource>();
            foreach (var item in selectedItems)
            {
                var locationForReport = new LocationLabelDataSource()
                {
                    Id = item.Id,
                    Store = SelectedWarehouse?.Name,
                    LocationName = item.Name,
                    LocationType = item.LocationType,
                };
                locationsForReport.Add(locationForReport);
            }

            await _labelPrintProvider.PrintLocationLabels(locationsForReport);
        }

        private bool CanPrint()
        {
            // Items is null before the first search, and printing stays disabled then.
            if (Items is null)
            {
                return false;
            }

            return Items.Any(x => x.Selected);
        }
    }
}
