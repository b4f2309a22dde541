/*
 * A list screen for inventory count requests. It holds the filter fields, copies them into the
 * inherited Filter in ApplySearchParams before each search, and turns every returned DTO into a
 * row view model resolved from the container. For warehouse users, initialization preselects their
 * default warehouse before the first search. Ticked rows drive three commands: delete, create
 * count and create adjustment. The two create paths expand the ticked rows' ids through the
 * service, keep one warehouse, and hand the result to a new transaction through ViewParams. Export
 * sends the current filter and column visibility to the service and writes the returned stream to
 * a file the user picks, while the warehouse and location pickers page through search results.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Win32;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Security;
using OMS.Domain.Models.Filter;
using OMS.Extensions;
using OMS.Models.Shared.Dictionaries.Shipment;
using OMS.Models.Shared.Filter.InventoryLocation;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.Item.InventoryCountRequest;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Helpers;
using DateRange = OMS.Shared.Common.DateRange;

namespace OMS.ViewModels.Item.InventoryCountRequest
{
    /// <summary>
    /// The generic arguments are the DTO rows returned by the service, the filter sent with each
    /// search, and the row view models shown in the grid.
    /// </summary>
    public class InventoryCountRequestViewModel : ListViewModel<InventoryCountRequestDto, InventoryCountRequestFilter, InventoryCountRequestItemViewModel>
    {
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly InventoryCountRequestService _inventoryCountRequestService;
        private readonly DialogHelper _dialogHelper;
        private readonly MessageDialog _messageDialog;
        private readonly WarehouseService _warehouseService;
        private readonly InventoryLocationService _inventoryLocationService;
        private readonly SecurityManager _securityManager;
        private readonly NavigationExplorer _navigationExplorer;
        private bool _selectAll;
        private InventoryCountRequestStatus _selectedStatus;
        /// <summary>
        /// This is set only during initialization for warehouse users and stays null otherwise, so
        /// ClearFilter resets the warehouse filter to null for every other user.
        /// </summary>
        private WarehouseDto _defaultWarehouse;
        private WarehouseDto _selectedWarehouse;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private string _pickOrderNumber;
        private int? _changeQtyFrom;
        private int? _changeQtyTo;
        private ObservableRangeCollection<InventoryLocationListDto> _locations;
        private InventoryLocationListDto _selectedDefaultLocation;
        private InventoryLocationListDto _selectedStockLocation;
        private DateRange.DateRange _lastPickDateRange;
        private DateRange.DateRange _lastAdjustedDateRange;
        private bool _isNeverAdjusted;
        private ObservableRangeCollection<ShipmentPortDto> _exportPorts;
        private ShipmentPortDto _selectedExportPort;

        public InventoryCountRequestViewModel(ViewParams viewParams, InventoryCountRequestService service,
            Messenger messenger, ColumnSelectorViewModel columnSelector, NavigationManager navigationManager,
            ITransactionNavigationHelper transactionNavigationHelper, DialogHelper dialogHelper,
            MessageDialog messageDialog, SearchItemViewModel searchItemViewModel, WarehouseService warehouseService,
            InventoryLocationService inventoryLocationService, SecurityManager securityManager,
            NavigationExplorer navigationExplorer)
            : base(viewParams, service, navigationManager, messenger)
        {
            _inventoryCountRequestService = service;
            ColumnSelector = columnSelector;
            SearchItemViewModel = searchItemViewModel;
            SearchItemViewModel.ParentViewModel = this;
            SearchItemViewModel.IsNotNeedRefresh = true;
            _transactionNavigationHelper = transactionNavigationHelper;
            _dialogHelper = dialogHelper;
            _messageDialog = messageDialog;
            _warehouseService = warehouseService;
            _inventoryLocationService = inventoryLocationService;
            _securityManager = securityManager;
            _navigationExplorer = navigationExplorer;
        }

        public SimpleAsyncDelegateCommand ExportExcelCommand =>
            GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

        /// <summary>
        /// Both create commands reuse CanDeleteRequest, so they are enabled under exactly the same
        /// condition as delete.
        /// </summary>
        public SimpleAsyncDelegateCommand CreateInventoryCountCommand =>
            GetAsyncCommand(() => CreateInventoryCountCommand, CreateInventoryCount, CanDeleteRequest);

        public SimpleAsyncDelegateCommand CreateInventoryAdjustmentCommand =>
            GetAsyncCommand(() => CreateInventoryAdjustmentCommand, CreateInventoryAdjustment, CanDeleteRequest);

        public SimpleAsyncDelegateCommand DeleteRequestCommand =>
            GetAsyncCommand(() => DeleteRequestCommand, DeleteRequest, CanDeleteRequest);

        /// <summary>
        /// This is the paged lookup behind the warehouse picker, and each call reports whether its
        /// page returned any rows.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
                () => SearchWarehouseByNameCommand, SearchWarehouses);

        public AsyncDelegateCommand<SearchFilterModel> SearchLocationsByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
                () => SearchLocationsByNameCommand, SearchLocationsByName);

        public SearchItemViewModel SearchItemViewModel { get; set; }

        public bool SelectAll => _selectAll;

        /// <summary>
        /// Unlike the other filter fields, a status change starts a search at once. SetProperty
        /// returns false for an unchanged value, so assigning the same status does not search
        /// again. Forget discards the task, so this setter does not await the search. The Linked
        /// Orders column condition also reads this value.
        /// </summary>
        public InventoryCountRequestStatus SelectedStatus
        {
            get => _selectedStatus;
            set
            {
                if (SetProperty(() => SelectedStatus, ref _selectedStatus, value))
                    Search().Forget();
            }
        }

        public ShipmentPortDto SelectedExportPort => _selectedExportPort;

        public ObservableRangeCollection<ShipmentPortDto> ExportPorts => _exportPorts;
        public WarehouseDto DefaultWarehouse => _defaultWarehouse;
        /// <summary>
        /// These setters only raise a change notification. Their values reach the server the next
        /// time ApplySearchParams runs.
        /// </summary>
        public WarehouseDto SelectedWarehouse { get => _selectedWarehouse; set { _selectedWarehouse = value; RaisePropertyChanged(() => SelectedWarehouse); } }
        public ObservableRangeCollection<WarehouseDto> Warehouses => _warehouses;
        public string PickOrderNumber { get => _pickOrderNumber; set { _pickOrderNumber = value; RaisePropertyChanged(() => PickOrderNumber); } }
        public int? ChangeQtyFrom { get => _changeQtyFrom; set { _changeQtyFrom = value; RaisePropertyChanged(() => ChangeQtyFrom); } }
        public int? ChangeQtyTo { get => _changeQtyTo; set { _changeQtyTo = value; RaisePropertyChanged(() => ChangeQtyTo); } }
        public ObservableRangeCollection<InventoryLocationListDto> Locations => _locations;
        public InventoryLocationListDto SelectedDefaultLocation { get => _selectedDefaultLocation; set { _selectedDefaultLocation = value; RaisePropertyChanged(() => SelectedDefaultLocation); } }
        public InventoryLocationListDto SelectedStockLocation { get => _selectedStockLocation; set { _selectedStockLocation = value; RaisePropertyChanged(() => SelectedStockLocation); } }
        public DateRange.DateRange LastPickDateRange { get => _lastPickDateRange; set { _lastPickDateRange = value; RaisePropertyChanged(() => LastPickDateRange); } }
        public DateRange.DateRange LastAdjustedDateRange { get => _lastAdjustedDateRange; set { _lastAdjustedDateRange = value; RaisePropertyChanged(() => LastAdjustedDateRange); } }
        public bool IsNeverAdjusted { get => _isNeverAdjusted; set { _isNeverAdjusted = value; RaisePropertyChanged(() => IsNeverAdjusted); } }

        /// <summary>
        /// The base teardown runs first, and then this instance stops receiving the inventory count
        /// request report-changed message.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            Messenger.Unregister(EventMessageTypes.ReportInventoryCountRequestsChanged, this);
        }

        /// <summary>
        /// The default warehouse is fetched before the base initialization and the first search, so
        /// that search is already filtered by it. The backing field is written directly and a
        /// single notification is raised. RaisePropertiesChanged at the end refreshes bindings
        /// after loading and searching.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            if (_securityManager.CurrentUser.Roles.Contains(UserRoles.WarehouseUser))
            {
                _defaultWarehouse = await _warehouseService.GetDefaultByUserOrEmpty();
                _selectedWarehouse = DefaultWarehouse;
                RaisePropertyChanged(() => SelectedWarehouse);
            }

            await base.InitializeInternal();
            await LoadInternal(false, false, false);

            await Search();

            RaisePropertiesChanged();

            return true;
        }

        /// <summary>
        /// A null selection or a null date range leaves the matching filter value null. For
        /// example, with no LastPickDateRange, both LastPickDateFrom and LastPickDateTo are sent as
        /// null.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            Filter.ItemId = SearchItemViewModel.SelectedItem?.Id;
            Filter.WarehouseId = SelectedWarehouse?.Id;
            Filter.DefaultLocationId = SelectedDefaultLocation?.Id;
            Filter.LocationId = SelectedStockLocation?.Id;
            Filter.PickOrderNumber = PickOrderNumber;
            Filter.ChangeQtyFrom = ChangeQtyFrom;
            Filter.ChangeQtyTo = ChangeQtyTo;
            Filter.LastPickDateFrom = LastPickDateRange?.StartDate;
            Filter.LastPickDateTo = LastPickDateRange?.EndDate;
            Filter.LastAdjustedDateFrom = LastAdjustedDateRange?.StartDate;
            Filter.LastAdjustedDateTo = LastAdjustedDateRange?.EndDate;
            Filter.IsNeverAdjusted = IsNeverAdjusted;
            Filter.Status = SelectedStatus;
        }

        /// <summary>
        /// Sixteen columns are built and each is mapped with the flag true. Only Linked Orders
        /// carries a condition, and that condition returns true only while SelectedStatus is
        /// Complete. The condition is checked whenever it is invoked, not fixed at build time.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var columns = new List<ColumnSelectorItemViewModel>
            {
                CreateColumn("Pick Order #"),
                CreateColumn("UPC"),
                CreateColumn("Item Name"),
                CreateColumn("Item Description"),
                CreateColumn("MP #"),
                CreateColumn("Store"),
                CreateColumn("Default Location"),
                CreateColumn("Stock Location"),
                CreateColumn("In Stock Qty"),
                CreateColumn("Change Qty"),
                CreateColumn("UOM"),
                CreateColumn("Brand"),
                CreateColumn("Category"),
                CreateColumn("Last Pick Date"),
                CreateColumn("Last Adjusted Date"),
                CreateColumn("Linked Orders", () => SelectedStatus == InventoryCountRequestStatus.Complete)
            };

            return await ColumnSelector.Init(columns, "Inventory Count Request", true);

            ColumnSelectorItemViewModel CreateColumn(string name, Func<bool> condition = null)
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map(name, true, condition, null);
                return column;
            }
        }

        protected override IEnumerable<InventoryCountRequestItemViewModel> MapSearchResultToItems(IEnumerable<InventoryCountRequestDto> items)
        {
            // Select is deferred, so row view models are resolved only when the result is
            // enumerated. Enumerating it a second time would resolve a fresh set of rows.
            return items.Select(x =>
            {
                var item = DependencyLocatorBase.DependencyContainer.Resolve<InventoryCountRequestItemViewModel>();
                item.Model = x;
                item.ParentViewModel = this;
                return item;
            });
        }

        protected override void EditModel()
        {
            // With no selected row, SelectedModel is null and a null id is passed on to
            // OpenTransaction.
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.InventoryCountRequest, SelectedModel?.Id);
        }

        protected override Task NewModel()
        {
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.InventoryCountRequest);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Each field is reset through its backing field with its own notification, which bypasses
        /// setter side effects. SelectedStatus is left unchanged, and the warehouse returns to
        /// DefaultWarehouse rather than to null. The search runs once, at the end.
        /// </summary>
        protected override async Task ClearFilter()
        {
            SearchItemViewModel.Clear();
            _selectedWarehouse = DefaultWarehouse;
            RaisePropertyChanged(nameof(SelectedWarehouse));
            _pickOrderNumber = null;
            RaisePropertyChanged(nameof(PickOrderNumber));
            _changeQtyFrom = null;
            RaisePropertyChanged(nameof(ChangeQtyFrom));
            _changeQtyTo = null;
            RaisePropertyChanged(nameof(ChangeQtyTo));
            _selectedDefaultLocation = null;
            RaisePropertyChanged(nameof(SelectedDefaultLocation));
            _selectedStockLocation = null;
            RaisePropertyChanged(nameof(SelectedStockLocation));
            _lastPickDateRange = null;
            RaisePropertyChanged(nameof(LastPickDateRange));
            _lastAdjustedDateRange = null;
            RaisePropertyChanged(nameof(LastAdjustedDateRange));
            _isNeverAdjusted = false;
            RaisePropertyChanged(nameof(IsNeverAdjusted));
            _selectAll = false;
            RaisePropertyChanged(nameof(SelectAll));

            await Search(true);
        }

        /// <summary>
        /// A ticked row can stand for several request ids. Rows whose model has null Ids are
        /// skipped and the rest are flattened, so rows holding [1,2] and [3] give [1,2,3]. The
        /// service then loads short DTOs, which carry the WarehouseId used by the create paths.
        /// With no ticked rows, an empty list is still sent.
        /// </summary>
        private async Task<IList<InventoryCountRequestShortDto>> TryGetSelectedItems()
        {
            var ids = Items
                .Where(x => x.Selected)
                .Select(x => x.Model)
                .Where(x => x.Ids != null)
                .SelectMany(x => x.Ids)
                .ToList();

            return await _inventoryCountRequestService.LoadLocationsByIds(ids);
        }

        private async Task CreateInventoryCount()
        {
            try
            {
                // Wait(true) sits inside the try so the finally block clears the busy state on
                // every exit, including the early returns below.
                Wait(true);

                var items = await TryGetSelectedItems();
                // If nothing was loaded, no transaction opens and the user sees no message.
                if (!items.Any()) return;
                var warehouseId = items.First().WarehouseId;

                // The first item's warehouse decides which items are kept. With items from
                // warehouses A, B and A, answering yes keeps the two A items, and answering no
                // cancels the whole action.
                if (items.Any(x => x.WarehouseId != warehouseId))
                {
                    if (!await _messageDialog.ShowYesNoQuestion($"You have selected items from different warehouses.{Environment.NewLine}Do you want to proceed with creating Inventory Count for items from the{Environment.NewLine}selected warehouse only?")) return;

                    items = items.Where(x => x.WarehouseId == warehouseId).ToArray();
                }

                // The new count opens with the chosen requests as its lines (the editor reads them
                // under "InputParameter"); with no "Id" it starts as a new count.
                ViewParams.Remove("Id");
                ViewParams["InputParameter"] = items.ToList();
                await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.InventoryCountOrder);


                // This raises a change notification under a name that no property of this class
                // declares, followed by an info message.
                RaisePropertyChanged("NewInventoryCountTransaction");
                Notify("New Inventory Count Transaction has been created");
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// The steps match CreateInventoryCount, including the single-warehouse check, but this
        /// path opens an InventoryAdjustment transaction instead.
        /// </summary>
        private async Task CreateInventoryAdjustment()
        {
            try
            {
                Wait(true);
                var items = await TryGetSelectedItems();
                if (!items.Any()) return;
                var warehouseId = items.First().WarehouseId;

                if (items.Any(x => x.WarehouseId != warehouseId))
                {
                    if (!await _messageDialog.ShowYesNoQuestion($"You have selected items from different warehouses.{Environment.NewLine}Do you want to proceed with creating Inventory Adjustment for items from the{Environment.NewLine}selected warehouse only?")) return;

                    items = items.Where(x => x.WarehouseId == warehouseId).ToArray();
                }

                // The new adjustment opens with the chosen requests as its lines, as the count does.
                ViewParams.Remove("Id");
                ViewParams["InputParameter"] = items.ToList();
                await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.InventoryAdjustment);
                // This raises the same notification name as the count path, so any listener cannot
                // tell the two apart by it.
                RaisePropertyChanged("NewInventoryCountTransaction");
                Notify("New Inventory Adjustment Transaction has been created");
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Ids are read from each ticked row view model itself, not from its Model as
        /// TryGetSelectedItems does. They go straight to delete without being loaded first.
        /// </summary>
        private async Task DeleteRequest()
        {
            var ids = Items
                .Where(x => x.Selected && x.Ids != null)
                .SelectMany(x => x.Ids)
                .ToList();

            // If the ticked rows carry no ids, this returns before the confirmation question is
            // asked.
            if (!ids.Any()) return;

            // The question is modal and runs before Wait(true), so the busy state is not shown
            // while it is open. Any answer other than Yes cancels.
            if (_messageDialog.Show($"Are you sure you want to delete the selected item(s)?", MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes) return;

            try
            {
                Wait(true);

                await _inventoryCountRequestService.Delete(ids);

                // The reported count is the number of ticked rows, not ids. Two ticked rows
                // holding five ids show "2 Have been deleted".
                Notify("Have been deleted", Items.Count(x => x.Selected));

                // This flag is set before the search that reloads the list after the deletion.
                RefreshSearch = true;

                await Search();
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Tells the user what was done; with a count, the number of rows it was done to comes
        /// first.
        /// </summary>
        private void Notify(string message, int? count = null)
        {
            // Without a count, the message is shown exactly as given.
            _messageDialog.Show(count.HasValue ? $"{count} {message}" : message, MessageType.Info, MessageBoxButton.OK);
        }

        private bool CanDeleteRequest()
        {
            // Delete and the create commands are enabled whenever any row is ticked, even if that
            // row carries no ids.
            return Items.Any(x => x.Selected);
        }

        private async Task ExportExcel()
        {
            // The default file name uses a 12-hour clock with an AM/PM marker, so a save at
            // 15:05:09 ends in "03-05-09 PM".
            var saveFileDialog = new SaveFileDialog
            {
                Filter = @"Excel Files (*.xlsx)|*.xlsx|All Files (*.*)|*.*",
                FileName = $@"Inventory Count Request-{DateTime.Now:yyyy-MM-dd hh-mm-ss tt}"
            };
            var result = saveFileDialog.ShowDialog();

            // ShowDialog returns a nullable bool, and both null and false mean the user cancelled,
            // so nothing is exported.
            if (result != null && (bool)result)
            {
                // The filter is refreshed from the current fields, so the export reflects what is
                // entered even if the user has not searched since editing.
                ApplySearchParams();

                // The visible column keys and the hidden ones go to the service as two separate
                // lists, both taken from the column selector's current state.
                var file = await _inventoryCountRequestService.ExportExcel(Filter, 
                    ColumnSelector.Columns.Where(x => x.ShowVisibility == Visibility.Visible).Select(x => x.ColumnKey).ToList(), 
                    ColumnSelector.Columns.Where(x => x.ShowVisibility != Visibility.Visible).Select(x => x.ColumnKey).ToList());

                // File.Create replaces any existing file of that name, and await using disposes
                // the file stream asynchronously when the block ends.
                await using var fileStream = File.Create(saveFileDialog.FileName);
                await file.CopyToAsync(fileStream);
            }
        }

        /// <summary>
        /// The first page (Skip of 0) replaces the collection with a new instance and notifies,
        /// while later pages append to the existing one. The method returns false when a page comes
        /// back empty.
        /// </summary>
        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            var list = (await _warehouseService.Search(filter.GetNameFilter())).ToArray();
            if (filter.Skip == 0)
            {
                _warehouses = new(list);
                RaisePropertyChanged(nameof(Warehouses));
            }
            else
                Warehouses.AddRange(list);

            return list.Any();
        }

        private async Task<bool> SearchLocationsByName(SearchFilterModel obj)
        {
            // Locations are limited to the currently selected warehouse. With no warehouse chosen,
            // WarehouseId is null.
            var filter = new InventoryLocationFilter
            {
                Name = obj.Search,
                OrderBy = obj.OrderBy,
                OrderDirection = obj.OrderDirection,
                Skip = obj.Skip,
                Take = obj.Take,
                WarehouseId = SelectedWarehouse?.Id
            };

            var list = await _inventoryLocationService.Search(filter);
            // An array result is reused as is, and any other sequence is copied once so it is not
            // enumerated twice below.
            var listLocations = list as InventoryLocationListDto[] ?? list.ToArray();

            // The test is the reverse of the warehouse search but behaves the same way: the first
            // page replaces the collection and later pages append.
            if (filter.Skip > 0)
                Locations.AddRange(listLocations);
            else
            {
                _locations = new(listLocations);
                RaisePropertyChanged(nameof(Locations));
            }

            return listLocations.Any();
        }
    }
}
