/*
 * Backs a filterable list of inventory adjustment records with lookup dropdowns, a server-computed
 * total and an Excel export. ApplySearchParams copies the bound filter fields into the inherited
 * Filter, and RefreshCounters and ExportExcel both send that Filter to the server. Rows come back
 * as DTOs and MapSearchResultToItems wraps each one in a row view model. The dropdown lookups for
 * warehouses, items, locations and adjustment types load in pages: a Skip of zero replaces the
 * collection, and any later Skip appends to it. The location lookup is narrowed by the currently
 * selected Warehouse, so picking a warehouse first changes which locations can be found.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Core.Base.Security;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.Filter.InventoryLocation;
using OMS.Models.Shared.InventoryAdjustment;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.InventoryAdjustment;
using OMS.Remote.Services.User;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.InventoryAdjustment
{
    /// <summary>
    /// The generic arguments pair the server row DTO, the filter type sent to the server and the
    /// row view model; MapSearchResultToItems converts the first into the third.
    /// </summary>
    public class InventoryAdjustmentListViewModel : SelectableListViewModel<InventoryAdjustmentItemListDto, InventoryAdjustmentListFilter, InventoryAdjustmentListItemViewModel>
    {        
        private readonly NavigationExplorer _navigationExplorer;        
        private readonly WarehouseService _warehouseService;
        private readonly ItemService _itemService;
        private readonly UserService _userService;
        private readonly InventoryLocationService _inventoryLocationService;
        private readonly InventoryAdjustmentService _adjustmentService;
        private readonly InventoryAdjustmentReportService _inventoryAdjustmentReportService;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        private readonly DialogHelper _dialogHelper;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private readonly SecurityManager _securityManager;
        private ObservableRangeCollection<InventoryAdjustmentListItemViewModel> _inventoryAdjustmentItems;
        private ObservableRangeCollection<SellingItemModel> _filterItems;
        private ObservableRangeCollection<UserListItemModel> _users;
        private ObservableRangeCollection<NameDto> _warehouses;
        private ObservableRangeCollection<InventoryLocationListDto> _locations;
        private ObservableRangeCollection<DynamicDictionaryItemDto> _adjustmentTypes;
        private DynamicDictionaryItemDto _selectedAdjustmentType;
        private SellingItemModel _selectedFilterItem;
        private InventoryAdjustmentListItemViewModel _inventoryAdjustmentListItem;
        private InventoryLocationListDto _location;
        private UserListItemModel _user;
        private NameDto _warehouse;
        private DateRange _dateRange;
        private string _number;
        private string _orderNumber;
        private string _type;
        /// <summary>
        /// Holds the server total for the Filter as it stood when RefreshCounters last ran.
        /// </summary>
        private decimal _totalAmount;


        /// <summary>
        /// Only adjustmentService, viewParams, navigationManager and messenger go to the base
        /// class; the rest are kept here for lookups, navigation, export and the role checks in the
        /// column picker.
        /// </summary>
        public InventoryAdjustmentListViewModel(NavigationExplorer navigationExplorer,
            InventoryAdjustmentService adjustmentService,            
            WarehouseService warehouseService,
            ItemService itemService,
            UserService userService,
            InventoryLocationService inventoryLocationService,
            DynamicDictionaryService dynamicDictionaryService, 
            InventoryAdjustmentReportService inventoryAdjustmentReportService,
            ColumnSelectorViewModel columnSelector,
            DialogHelper dialogHelper,
            ViewParams viewParams, Messenger messenger, 
            NavigationManager navigationManager,
            ITransactionNavigationHelper transactionNavigationHelper,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            SecurityManager securityManager
            ) : 
            base(viewParams, adjustmentService, navigationManager, messenger)
        {
            _adjustmentService = adjustmentService;
            _warehouseService = warehouseService;
            _itemService = itemService;
            _userService = userService;
            _dynamicDictionaryService = dynamicDictionaryService;
            _inventoryLocationService = inventoryLocationService;
            _inventoryAdjustmentReportService = inventoryAdjustmentReportService;
            _navigationExplorer = navigationExplorer;
            _transactionNavigationHelper = transactionNavigationHelper;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _dialogHelper = dialogHelper;
            _securityManager = securityManager;
            // Assigned here because InitColumnPicker initialises this selector with the column
            // list.
            ColumnSelector = columnSelector;
        }

        #region Commands
        /// <summary>
        /// Each lookup handler receives a SearchFilterModel carrying Search, Skip and Take, and
        /// returns a bool that reflects whether the requested page held any rows; SearchUsers is
        /// the exception.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchWarehousesCommand
        {
            get { return GetAsyncCommand(() => SearchWarehousesCommand, SearchWarehouses); }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchUsersCommand
        {
            get { return GetAsyncCommand(() => SearchUsersCommand, SearchUsers); }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand
        {
            get { return GetAsyncCommand(() => SearchItemsByNameCommand, SearchItemsByNameAsync); }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchLocationsByNameCommand
        {
            get { return GetAsyncCommand(() => SearchLocationsByNameCommand, SearchLocationsByName); }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchAdjustmentTypesCommand
        {
            get { return GetAsyncCommand(() => SearchAdjustmentTypesCommand, SearchAdjustmentTypes); }
        }

        /// <summary>
        /// The export uses the inherited Filter, so it reflects the filter values most recently
        /// applied by ApplySearchParams rather than unapplied edits in the UI.
        /// </summary>
        public SimpleAsyncDelegateCommand ExportToExcelCommand => GetAsyncCommand(() => ExportToExcelCommand, ExportExcel);

        /// <summary>
        /// The command parameter is handed to OpenSelectedItem, which ignores it unless it has an
        /// Id.
        /// </summary>
        public DelegateCommand OpenCommand => GetCommand(() => OpenCommand, OpenSelectedItem);
        #endregion

        #region Properties

        public ObservableRangeCollection<InventoryAdjustmentListItemViewModel> InventoryAdjustmentItems
        {
            get => _inventoryAdjustmentItems;
            set { _inventoryAdjustmentItems = value; RaisePropertyChanged(() => InventoryAdjustmentItems); }
        }

        public ObservableRangeCollection<SellingItemModel> FilterItems
        {
            get => _filterItems;
            set { _filterItems = value; RaisePropertyChanged(() => FilterItems); }
        }

        public ObservableRangeCollection<InventoryLocationListDto> Locations
        {
            get => _locations;
            set { _locations = value; RaisePropertyChanged(() => Locations); }
        }

        public ObservableRangeCollection<UserListItemModel> Users
        {
            get => _users;
            set { _users = value; RaisePropertyChanged(() => Users); }
        }

        public ObservableRangeCollection<NameDto> Warehouses
        {
            get => _warehouses;
            set { _warehouses = value; RaisePropertyChanged(() => Warehouses); }
        }
        
        public ObservableRangeCollection<DynamicDictionaryItemDto> AdjustmentTypes
        {
            get => _adjustmentTypes;
            set { _adjustmentTypes = value; RaisePropertyChanged(() => AdjustmentTypes); }
        }

        /// <summary>
        /// Only this selection's Id reaches Filter.Type; the _type field is never copied into the
        /// filter.
        /// </summary>
        public DynamicDictionaryItemDto SelectedAdjustmentType
        {
            get => _selectedAdjustmentType;
            set { _selectedAdjustmentType = value; RaisePropertyChanged(() => SelectedAdjustmentType); }
        }

        public SellingItemModel SelectedFilterItem
        {
            get => _selectedFilterItem;
            set { _selectedFilterItem = value; RaisePropertyChanged(() => SelectedFilterItem); }
        }

        /// <summary>
        /// Its Id is sent as Filter.ScanLocationId.
        /// </summary>
        public InventoryLocationListDto Location
        {
            get => _location;
            set { _location = value; RaisePropertyChanged(() => Location); }
        }

        public UserListItemModel User
        {
            get => _user;
            set { _user = value; RaisePropertyChanged(() => User); }
        }

        /// <summary>
        /// Besides filtering the list, this value scopes SearchLocationsByName, so locations loaded
        /// before a warehouse change may not belong to the new warehouse.
        /// </summary>
        public NameDto Warehouse
        {
            get => _warehouse;
            set { _warehouse = value; RaisePropertyChanged(() => Warehouse); }
        }

        /// <summary>
        /// A null or empty range clears both Filter dates in ApplySearchParams.
        /// </summary>
        public DateRange DateRange
        {
            get => _dateRange;
            set { _dateRange = value; RaisePropertyChanged(() => DateRange); }
        }

        public string Number
        {
            get => _number;
            set { _number = value; RaisePropertyChanged(() => Number); }
        }

        public string OrderNumber
        {
            get => _orderNumber;
            set { _orderNumber = value; RaisePropertyChanged(() => OrderNumber); }
        }

        /// <summary>
        /// Set by RefreshCounters from the server total for the current Filter.
        /// </summary>
        public decimal TotalAmount
        {
            get => _totalAmount;
            set { _totalAmount = value; RaisePropertyChanged(() => TotalAmount); }
        }
        #endregion

        /// <summary>
        /// Builds the column list for the picker; COGS and Total carry a predicate that checks
        /// whether the current user's roles contain UserRoles.CEO_Only.
        /// </summary>
        protected override Task<bool> InitColumnPicker()
        {
            // Each column is resolved from the container and mapped with its key and an optional
            // availability predicate; columns without a predicate pass null.
            ColumnSelectorItemViewModel CreateColumn(string columnKey, Func<bool> isAvailable = null)
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map(columnKey, true, isAvailable);
                return column;
            }

            var columnSelectorItems = new List<ColumnSelectorItemViewModel>()
            {                
                CreateColumn("Inventory Adjustment #"),
                CreateColumn("Date"),
                CreateColumn("Item Name"),
                CreateColumn("Description"),
                CreateColumn("In Stock"),
                CreateColumn("New Qty"),
                CreateColumn("Qty Difference"),
                CreateColumn("COGS", ()=>_securityManager.CurrentUser.Roles.Contains(UserRoles.CEO_Only)),
                CreateColumn("Total", ()=>_securityManager.CurrentUser.Roles.Contains(UserRoles.CEO_Only)),
                CreateColumn("Location"), 
                CreateColumn("Store"),
                CreateColumn("Type"),                
                CreateColumn("Source"),  
                CreateColumn("User")
            };
            return ColumnSelector.Init(columnSelectorItems, "Inventory Adjustment List", true);
        }

        /// <summary>
        /// Select is lazy, so a new row view model is resolved for each DTO every time the result
        /// is enumerated; enumerating it twice yields two distinct sets of rows.
        /// </summary>
        protected override IEnumerable<InventoryAdjustmentListItemViewModel> MapSearchResultToItems(
            IEnumerable<InventoryAdjustmentItemListDto> items)
        {
            return items.Select(x =>
            {
                var arrivalItem =
                    DependencyLocatorBase.DependencyContainer.Resolve<InventoryAdjustmentListItemViewModel>();
                // Gives each row a reference back to this list view model.
                arrivalItem.ParentViewModel = this;
                arrivalItem.Model = x;
                return arrivalItem;
            });
        }

        /// <summary>
        /// Runs the base behaviour first, then opens the inventory adjustment screen through the
        /// navigation explorer.
        /// </summary>
        protected override void ShowEditDialog()
        {
            base.ShowEditDialog();
            _navigationExplorer.ShowInventoryAdjustment();
        }

        protected override async Task RefreshCounters()
        {
            // Reads Filter as it currently stands, so the total matches the list only after
            // ApplySearchParams has copied the latest filter fields.
            TotalAmount = await _adjustmentService.LoadTotal(Filter);
        }

        /// <summary>
        /// Resets every filter field and runs a fresh search; the lookup collections such as
        /// Warehouses and Users keep their loaded items.
        /// </summary>
        protected override async Task ClearFilter()
        {
            // Writing the backing fields skips the per-setter notifications; the single
            // RaisePropertiesChanged below then refreshes the bindings in one pass.
            _number = null;
            _orderNumber = null;
            _dateRange = null;
            _warehouse = null;
            _user = null;
            _location = null;            
            // _type is only reset here; the type filter sent to the server comes from
            // SelectedAdjustmentType, which is cleared as well.
            _type = null;
            _selectedAdjustmentType = null;
            _selectedFilterItem = null;
            RaisePropertiesChanged();
            // The reset values reach the server only after ApplySearchParams copies them into
            // Filter: a null DateRange clears both dates and each null selection becomes a null
            // id.
            await Search(true);
        }

        /// <summary>
        /// Each selection maps to its Id or to null, e.g. with no Warehouse chosen
        /// Filter.WarehouseId becomes null, and Number and OrderNumber are copied as typed.
        /// </summary>
        protected override void ApplySearchParams()
        {
            Filter.Number = Number;
            // An empty range is treated like a missing one, so neither date bound is sent.
            if (DateRange == null || DateRange.IsEmpty)
            {
                Filter.DateFrom = Filter.DateTo = null;
            }
            else
            {
                Filter.DateFrom = DateRange.StartDate;
                Filter.DateTo = DateRange.EndDate;
            }
            Filter.OrderNumber = OrderNumber;
            Filter.ItemId = SelectedFilterItem?.Id;
            Filter.WarehouseId = Warehouse?.Id;
            Filter.UserId = User?.Id;
            Filter.ScanLocationId = Location?.Id;
            Filter.Type = SelectedAdjustmentType?.Id;
        }
        
        /// <summary>
        /// For example, a request with Skip 0 replaces Warehouses with the first page, and a
        /// request with Skip 20 appends the next page to it.
        /// </summary>
        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            var result = await _warehouseService.SearchByName(filter.GetNameFilter());
            if (filter.Skip > 0)
                Warehouses.AddRange(result);
            else
                Warehouses = new ObservableRangeCollection<NameDto>(result);
            return result.Any();
        }

        private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
        {
            // Groups and assembly items are requested too, so they can be chosen as the item
            // filter.
            var items = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
            {
                IncludeGroups = true, IncludeAssemblyItems = true
            }); 
                if (filter.Skip == 0)
                {
                    FilterItems = new ObservableRangeCollection<SellingItemModel>(items);
                }
                else
                {
                    FilterItems.AddRange(items);
                }

            return items.Any();
        }

        /// <summary>
        /// Loads users only on the first page: any request with a non-zero Skip returns true
        /// without calling the server.
        /// </summary>
        private async Task<bool> SearchUsers(SearchFilterModel filter)
        {
            if(filter.Skip != 0)
                return true;
                
            var items = await _userService.SearchByName(filter.Search, null, true);
            Users = new ObservableRangeCollection<UserListItemModel>(items);
            // Returns true even when no users matched.
            return true;
        }

        /// <summary>
        /// Translates the generic search request into a location filter that also carries the
        /// selected warehouse's id, or null when no warehouse is chosen.
        /// </summary>
        private async Task<bool> SearchLocationsByName(SearchFilterModel obj)
        {
            var filter = new InventoryLocationFilter()
            {
                Name = obj.Search,
                OrderBy = obj.OrderBy,
                OrderDirection = obj.OrderDirection,
                Skip = obj.Skip,
                Take = obj.Take,
                WarehouseId = Warehouse?.Id
            };
            var items = await _inventoryLocationService.Search(filter);
            // Skip here is the value copied from obj, so the paging rule matches the other
            // lookups.
            if (filter.Skip > 0)
                Locations.AddRange(items);
            else
                Locations = new ObservableRangeCollection<InventoryLocationListDto>(items);
            return items.Any();
        }

        /// <summary>
        /// Searches only the dynamic dictionary entries of the inventory adjustment type, by name,
        /// with the caller's ordering and paging.
        /// </summary>
        private async Task<bool> SearchAdjustmentTypes(SearchFilterModel filter)
        {
            var result = await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter()
            {
                DictionaryType = DynamicDictionaryType.InventoryAdjustmentType,
                Name = filter.Search,
                OrderBy = filter.OrderBy,
                OrderDirection = filter.OrderDirection,
                Skip = filter.Skip,
                Take = filter.Take
            });

            if (filter.Skip == 0)
                AdjustmentTypes = new ObservableRangeCollection<DynamicDictionaryItemDto>(result);
            else
                AdjustmentTypes.AddRange(result);

            // Count rather than Any, but the meaning is the same: true when this page held at
            // least one type.
            return result.Count > 0;
        }
        
        /// <summary>
        /// Asks for a target path, downloads the server's Excel report for the current Filter,
        /// writes it to that path and opens the file.
        /// </summary>
        private async Task ExportExcel()
        {
            var dialog = new SaveFileDialog
            {
                Title = "Save As",
                Filter = "Excel Files (*.xlsx)|*.xlsx",
                FileName = Filter.ToReference()
            };
            // ShowDialog returns a nullable bool, so both false and null count as cancelling, and
            // no report is requested.
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            using var stream = await _inventoryAdjustmentReportService.ExportToExcel(Filter);
            // FileMode.Create replaces any existing file at the chosen path.
            await using (FileStream fileStream = new FileStream(dialog.FileName, FileMode.Create))
            {
                await stream.CopyToAsync(fileStream);
                await stream.FlushAsync();
            };
            // UseShellExecute is required for Process.Start to open a document path with the
            // application associated with .xlsx files.
            Process.Start(new ProcessStartInfo(dialog.FileName)
            {
                UseShellExecute = true
            });
        }
        
         /// <summary>
         /// The property pattern rejects both a null model and a model whose Id is null; otherwise
         /// the transaction opens by its business object type and id.
         /// </summary>
         private void OpenSelectedItem(INameModel model)
        {
            if (model is { Id: not null })
            {
                _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
            }
        }

        /// <summary>
        /// Recomputes the select-all state from the rows after a row's selection changes.
        /// </summary>
        public void SelectionChanged()
        {
            // All returns true on an empty sequence, so with no rows the select-all flag becomes
            // true.
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            // Raised after the flag changes so that commands whose availability depends on the
            // selection are re-evaluated.
            RaiseCanExecuteChanged();
        }
    }
}
