/*
 * Drives a filterable, paged list of pallets. Before each search, ApplySearchParams copies the
 * filter properties (name, freight packing type, warehouse, location and status) into the shared
 * Filter, and the results become PalletListItemViewModel rows. Changing Status runs the search
 * again, while RefreshCounters fetches per-status totals with the status restriction removed. Rows
 * carry a Selected flag: SelectedPallets gathers them for delete and label printing, and
 * CheckSelection and SetSelectionAll keep a select-all box in step. The warehouse and location
 * pickers page their own lookups, and a PalletAdded message reloads the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Schedule;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.InventoryLocation;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Interfaces;
using OMS.Resources;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Enums.Pallet;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Dictionary.Pallet
{
    public partial class PalletListViewModel : ListViewModel<PalletListDto, PalletFilter, PalletListItemViewModel>
    {
        private readonly PalletService _palletService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;
        private readonly WarehouseService _warehouseService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly LabelPrintProvider _labelPrintProvider;

        /// <summary>
        /// Keeps the injected services. The PalletService is both handed to the base class and kept
        /// here for counts, in-use checks and deletes.
        /// </summary>
        public PalletListViewModel(ViewParams viewParams,
            PalletService service,
            NavigationManager navigationManager,
            Messenger messenger,
            NavigationExplorer navigationExplorer,
            MessageDialog messageDialog,
            WarehouseService warehouseService,
            InventoryLocationService inventoryLocationService,
            ITransactionNavigationHelper transactionNavigationHelper,
            LabelPrintProvider labelPrintProvider) : base(viewParams, service, navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;
            _warehouseService = warehouseService;
            _inventoryLocationService = inventoryLocationService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _labelPrintProvider = labelPrintProvider;

            _palletService = service;

            // Written to the field rather than the property, so building the view model starts no
            // search. The list therefore starts on open pallets.
            _status = PalletStatus.Open;
        }

        public DelegateCommand OpenDocumentCommand => GetCommand(() => OpenDocumentCommand, OpenDocument);

        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand(() => SearchWarehouseByNameCommand,
            SearchWarehouses);

        public AsyncDelegateCommand<SearchFilterModel> SearchLocationsCommand => GetAsyncCommand(() => SearchLocationsCommand, SearchLocations);

        /// <summary>
        /// Enabled only while at least one row is ticked, as decided by CanPrint.
        /// </summary>
        public SimpleAsyncDelegateCommand PrintCommand => GetAsyncCommand(() => PrintCommand, PrintAsync, CanPrint);

        private string _name;

        /// <summary>
        /// Has no setter of its own; only CheckSelection writes it and raises the change.
        /// </summary>
        private bool _selectedAll;

        public bool SelectedAll => _selectedAll;

        /// <summary>
        /// Name, Type and the two selections only raise change notifications. They reach the query
        /// only when ApplySearchParams runs on the next search.
        /// </summary>
        public string Name { get => _name; set { _name = value; RaisePropertyChanged(() => Name); } }

        private FreightPackingType _type = FreightPackingType.None;

        public FreightPackingType Type { get => _type; set { _type = value; RaisePropertyChanged(() => Type); } }

        private ObservableRangeCollection<WarehouseDto> _warehouses;

        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set
            {
                _warehouses = value;
                RaisePropertyChanged(() => Warehouses);
            }
        }

        private WarehouseDto _selectedWarehouse;

        public WarehouseDto SelectedWarehouse { get => _selectedWarehouse; set { _selectedWarehouse = value; RaisePropertyChanged(() => SelectedWarehouse); } }

        private readonly InventoryLocationService _inventoryLocationService;
        private ObservableRangeCollection<InventoryLocationListDto> _locations;

        public ObservableRangeCollection<InventoryLocationListDto> Locations
        {
            get => _locations;
            set
            {
                _locations = value;
                RaisePropertyChanged(() => Locations);
            }
        }

        private InventoryLocationListDto _selectedLocation;

        public InventoryLocationListDto SelectedLocation { get => _selectedLocation; set { _selectedLocation = value; RaisePropertyChanged(() => SelectedLocation); } }

        private PalletStatus _status;

        public PalletStatus Status
        {
            get => _status;
            set
            {
                // SetProperty returns true only when the value really changes, so choosing the
                // status that is already active does not search again. The search that follows is
                // not awaited.
                if (SetProperty(() => Status, ref _status, value))
                    Search().Forget();
            }
        }

        /// <summary>
        /// OpenCount, ShippedCount and ReceivedCount hold the per-status totals that
        /// RefreshCounters fills.
        /// </summary>
        private long _openCount;

        public long OpenCount
        {
            get => _openCount;
            set
            {
                _openCount = value;
                RaisePropertyChanged(() => OpenCount);
            }
        }

        private long _shippedCount;

        public long ShippedCount
        {
            get => _shippedCount;
            set
            {
                _shippedCount = value;
                RaisePropertyChanged(() => ShippedCount);
            }
        }

        private long _receivedCount;

        public long ReceivedCount
        {
            get => _receivedCount;
            set
            {
                _receivedCount = value;
                RaisePropertyChanged(() => ReceivedCount);
            }
        }

        public override string NoItemsMessage => OMS.Resources.Dictionary.l_palletsNotFound;

        public void CheckSelection()
        {
            // On an empty Items nothing is selected, so SelectedAll is reported as unchecked.
            _selectedAll = Items.Any() && Items.All(x => x.Selected);

            RaisePropertyChanged(() => SelectedAll);
        }

        protected override Task<bool> InitializeInternal()
        {
            // Any pallet added elsewhere reloads this list. The message payload itself is not used
            // by AddedNewModel.
            Messenger.Register<PalletDto>(EventMessageTypes.PalletAdded, AddedNewModel, this);
            return base.InitializeInternal();
        }

        protected void AddedNewModel(PalletDto value)
        {
            RefreshData().Forget();
        }

        protected override void ApplySearchParams()
        {
            // Base parameters are applied first, and the pallet-specific values are written after
            // them.
            base.ApplySearchParams();
            Filter.Name = Name;
            Filter.Type = Type;
            // With no location or warehouse picked, the ids go in as null, so the search is not
            // narrowed by them.
            Filter.InventoryLocationId = SelectedLocation?.Id;
            Filter.WarehouseId = SelectedWarehouse?.Id;
            Filter.Status = Status;
        }

        protected override IEnumerable<PalletListItemViewModel> MapSearchResultToItems(
            IEnumerable<PalletListDto> items)
        {
            // Each row receives this list view model alongside its pallet DTO.
            return items.Select(pallet => new PalletListItemViewModel(pallet, this));
        }

        protected override async Task RefreshCounters()
        {
            // The Filter is cloned so that clearing Status does not alter the filter the list
            // uses. With Status null, the counts cover every status, so the Open view still
            // reports shipped and received totals under the same name, type and location filters.
            var clonedFilter = Filter.DeepClone();
            clonedFilter.Status = null;

            var counters = await _palletService.LoadPalletsCount(clonedFilter);
            // A null reply leaves the previous counts showing.
            if (counters == null)
            {
                return;
            }

            OpenCount = counters.OpenCount;
            ShippedCount = counters.ShippedCount;
            ReceivedCount = counters.ReceivedCount;
        }

        protected override void ShowEditDialog()
        {
            _navigationExplorer.ShowPalletEdit();
        }

        protected override async Task ClearFilter()
        {
            // Backing fields are written directly so no per-field setter logic runs, and a single
            // RefreshData follows the four notifications. Status is not reset, so the current
            // status view stays.
            _name = null;
            _type = FreightPackingType.None;
            _selectedLocation = null;
            _selectedWarehouse = null;
            RaisePropertyChanged(() => Name);
            RaisePropertyChanged(() => Type);
            RaisePropertyChanged(() => SelectedLocation);
            RaisePropertyChanged(() => SelectedWarehouse);
            await RefreshData();
        }

        protected override async Task Delete()
        {
            // The confirmation shows how many rows are ticked. Declining returns before anything
            // is deleted.
            var result = await _messageDialog.ShowQuestionConfirmDialog(viewMany: true,
                count: SelectedPallets().Count());

            if (!result)
            {
                return;
            }

            // Each pallet is deleted by its id unless it is in use.
            foreach (var pallet in SelectedPallets().Where(p => p.Id.HasValue).ToList())
            {
                // The check runs per pallet, so an in-use pallet only skips itself and the
                // remaining selected pallets are still deleted.
                if (await _palletService.IsInUseAsync(pallet.Id.Value))
                {
                    _messageDialog.Show($"{pallet.Name} is in use and cannot be deleted.", OMS.Shared.Common.Enums.MessageType.Info);
                    continue;
                }

                await _palletService.DeleteAsync(pallet.Id.Value);
            }

            // Runs only after the service deletes have finished.
            await base.Delete();
        }

        /// <summary>
        /// Only open pallets can be deleted. The check looks at SelectedModel and at every selected
        /// pallet, since Delete removes every selected pallet.
        /// </summary>
        protected override bool CanDelete() => base.CanDelete() && SelectedModel.Status == PalletStatus.Open
            && SelectedPallets().All(p => p.Model.Status == PalletStatus.Open);

        public void SetSelectionAll(bool value)
        {
            Items.ForEach(pallet => pallet.SetSelection(value));
        }

        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            // The typed text goes through GetNameFilter, and both store-type and inactive
            // warehouses are included.
            var warehouseses =
                await _warehouseService.Search(filter.GetNameFilter(), excludeWarehouseTypeStore: false, showInactive: true);

            // A Skip of 0 means a fresh search and replaces the collection. Any later page is
            // appended to what is already loaded.
            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouseses);
            }
            else
            {
                Warehouses.AddRange(warehouseses);
            }

            // Reports whether this page returned any warehouses.
            return warehouseses.Any();
        }

        private async Task<bool> SearchLocations(SearchFilterModel filter)
        {
            // When a warehouse is selected, the location lookup is limited to it; otherwise
            // locations from all warehouses are searched.
            var locations = await _inventoryLocationService.Search(new InventoryLocationFilter
            {
                Name = filter.Search,
                WarehouseId = SelectedWarehouse?.Id,
                Skip = filter.Skip,
                Take = filter.Take,
            });

            // Same paging rule as the warehouse lookup. For example, Skip 0 with Take 20 loads
            // rows 1 to 20, then Skip 20 appends rows 21 to 40.
            if (filter.Skip == 0)
            {
                Locations = new ObservableRangeCollection<InventoryLocationListDto>(locations);
            }
            else
            {
                Locations.AddRange(locations);
            }

            // Reports whether this page returned any locations.
            return locations.Any();
        }

        private void OpenDocument(INameModel model)
        {
            // A null model or a model without an id opens nothing.
            if (model?.Id == null)
            {
                return;
            }

            // Opens the transaction by the model's business object type and id, leaving the two
            // remaining arguments null.
            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id.Value, null, null);
        }

        private async Task PrintAsync()
        {
            // Sends the Id of every ticked row to the label printer in one call.
            await _labelPrintProvider.PrintLabelPallet(SelectedPallets().Select(x => x.Id));
        }

        private bool CanPrint()
        {
            return SelectedPallets().Any();
        }

        /// <summary>
        /// The rows whose check box is ticked.
        /// </summary>
        private IEnumerable<PalletListItemViewModel> SelectedPallets()
        {
            // Before any items are loaded Items can be null, and then an empty sequence is
            // returned, so CanPrint is false and delete counts zero.
            return Items?.Where(x => x.Selected) ?? Enumerable.Empty<PalletListItemViewModel>();
        }
    }
}
