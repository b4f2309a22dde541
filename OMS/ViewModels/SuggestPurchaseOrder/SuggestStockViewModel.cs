/*
 * Backs a grid of stock items where a user picks quantities to order, request or transfer, with
 * forecast suggestions merged in on demand. InitializeInternal wires the child panels and a
 * filtered collection view over Items, applies the input model (mode, vendor, warehouses, source
 * order), loads the grid, then fills the brand, category and item class lists. Before each search,
 * ApplySearchParams copies the bindable filter properties into Filter. MapSearchResultToItems
 * builds one row per result, and ActionAfterMapping fills the stock figures from two batched
 * service calls. Apply writes suggestions into rows and keeps the settings in
 * AppliedSettingsModel, which drives the forecast columns and RefreshExistingData. Save branches
 * on SuggestStockMode, and messenger events for saved orders drop the affected rows.
 */
using MoreLinq.Extensions;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.PurchaseOrder.Suggest;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Remote.Services.Interfaces;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Modules;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Models;
using OMS.View.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.PriceLevels;
using OMS.ViewModels.Core.SuggestStock;
using OMS.ViewModels.Core.SuggestStock.DetailedPanels;
using OMS.ViewModels.SuggestPurchaseOrder.Models;
using OMS.ViewModels.Item.DetailedPanels;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Security;
using OMS.Core.Settings;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using OMS.Models.Shared.Base;
using System.Windows.Data;
using System;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using System.Linq.Expressions;

namespace OMS.ViewModels.SuggestPurchaseOrder
{
    public partial class SuggestStockViewModel : ListViewModel<ItemListModel, ItemFilter, SuggestStockItemViewModel>,
                                     ISuggestPurchaseOrderSettingsConsumer
    {
        /// <summary>
        /// Used only to open the department edit dialog from AddNewDepartment.
        /// </summary>
        private readonly INavigationExplorer _navigationExplorer;
        private readonly ItemService _itemService;
        private readonly DepartmentService _departmentService;
        private readonly PurchaseOrderService _purchaseOrderService;
        private readonly TransferOrderService _transferOrderService;
        private readonly WarehouseService _warehouseService;
        private readonly PurchaseOrderRequestService _purchaseOrderRequestService;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly ItemClassService _itemClassService;
        private readonly VendorService _vendorService;
        /// <summary>
        /// Opens the Item transaction for the focused row in OpenItemCommand.
        /// </summary>
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        /// <summary>
        /// Queried once during initialization to decide whether the SLT columns can be shown.
        /// </summary>
        private readonly ModulesSettingsStorage _modulesSettingsStorage;
        /// <summary>
        /// The current user's roles decide CanSetRateLowerThanPriceLevels on each row in
        /// ActionAfterMapping.
        /// </summary>
        private readonly SecurityManager _securityManager;

        /// <summary>
        /// Only stores services and links child view models; no data is loaded here, because the
        /// settings panel, breakdown panel and quick view panel are initialized later in
        /// InitializeInternal.
        /// </summary>
        public SuggestStockViewModel(ViewParams viewParams,
                NavigationManager navigationManager,
                Messenger messenger,
                SuggestPurchaseOrderSettingsEditViewModel suggestPurchaseOrderSettingsEditViewModel,
                ItemService itemService,
                DepartmentService departmentService,
                INavigationExplorer navigationExplorer,
                PurchaseOrderService purchaseOrderService,
                PurchaseOrderRequestService purchaseOrderRequestService,
                SuggestStockBreakdownsDetailedPanelViewModel suggestStockBreakdownsDetailedPanel,
                ItemClassService itemClassService,
                BrandService brandService,
                CategoryService categoryService,
                VendorService vendorService,
                ColumnSelectorViewModel columnSelector,
                ITransactionNavigationHelper transactionNavigationHelper,
                ModulesSettingsStorage modeModulesSettingsStorage,
                TransferOrderService transferOrderService,
                WarehouseService warehouseService,
                SecurityManager securityManager,
                ItemQuickViewDetailedPanelViewModel itemQuickViewDetailedPanelViewModel) 
            : base(viewParams, itemService, navigationManager, messenger)
        {
            _itemService = itemService;
            _departmentService = departmentService;
            _purchaseOrderService = purchaseOrderService;
            _purchaseOrderRequestService = purchaseOrderRequestService;
            _itemClassService = itemClassService;
            _brandService = brandService;
            _categoryService = categoryService;
            _vendorService = vendorService;
            _modulesSettingsStorage = modeModulesSettingsStorage;
            _transferOrderService = transferOrderService;
            _warehouseService = warehouseService;
            _securityManager = securityManager;

            _navigationExplorer = navigationExplorer;
            SuggestPurchaseOrderSettingsEditViewModel = suggestPurchaseOrderSettingsEditViewModel;
            // Links the settings panel back to this view model, which implements the settings
            // consumer interface that Apply belongs to.
            SuggestPurchaseOrderSettingsEditViewModel.ParentViewModel = this;
            SuggestPurchaseOrderSettingsEditViewModel.IsSuggestPurchaseOrderSettingsVisible = true;
            SuggestPurchaseOrderSettingsEditViewModel.SelectedLocationToNotRequired = false;
            ColumnSelector = columnSelector;
            SuggestStockBreakdownsDetailedPanel = suggestStockBreakdownsDetailedPanel;
            _itemClassService = itemClassService; 
            _transactionNavigationHelper = transactionNavigationHelper;
            ItemQuickViewDetailedPanel = itemQuickViewDetailedPanelViewModel;
        }

        #region Commands

        /// <summary>
        /// Toggles the selection of the rows currently passing the grid filter, not of every row in
        /// Items.
        /// </summary>
        public DelegateCommand SelectAllCommand => GetCommand<DelegateCommand>(() => SelectAllCommand, SelectAll);

        /// <summary>
        /// Enabled while at least one visible row has an OrderQty value; rows start at 0, which
        /// counts as a value.
        /// </summary>
        public DelegateCommand ClearSuggestQtyCommand => GetCommand<DelegateCommand>(() => ClearSuggestQtyCommand, ClearSuggestQty, CanClearSuggestQty);

        /// <summary>
        /// Paged search: a request with Skip 0 replaces Departments, later pages append to it.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchDepartmentsByNameCommand =>
                    GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchDepartmentsByNameCommand, SearchDepartmentsByName);

        /// <summary>
        /// The string parameter is the text typed in the department search box, passed on to the
        /// new department dialog.
        /// </summary>
        public DelegateCommand AddNewDepartmentCommand =>
            GetCommand<DelegateCommand, string>(() => AddNewDepartmentCommand, AddNewDepartment);

        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand =>
           GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorsByNameCommand, SearchVendorsByName);

        /// <summary>
        /// Guarded by CanSave; the window parameter is closed only after purchase order requests
        /// are created.
        /// </summary>
        public DelegateCommand SaveCommand =>
            GetCommand<DelegateCommand, BaseChildControl>(() => SaveCommand, Save, CanSave);

        public AsyncDelegateCommand<SearchFilterModel> SearchPurchaseOrderNumbersByNameCommand =>
                    GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchPurchaseOrderNumbersByNameCommand, SearchPurchaseOrdersNumberByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchTransferOrderNumbersByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchTransferOrderNumbersByNameCommand, SearchTransferOrderNumbersByName);

        /// <summary>
        /// Fills the list the outbound warehouse selector binds to; the selection feeds
        /// Filter.OutboundWarehouseIds and the Vendor Stock column.
        /// </summary>
        public SimpleAsyncDelegateCommand LoadOutboundWarehousesCommand =>
            GetAsyncCommand<SimpleAsyncDelegateCommand>(() => LoadOutboundWarehousesCommand, LoadOutboundWarehouses);
            
        public DelegateCommand OpenItemQuickViewCommand =>
            GetCommand<DelegateCommand, long?>(() => OpenItemQuickViewCommand, OpenItemQuickView);

        /// <summary>
        /// Uses the focused row rather than the command parameter; without a focused row or item id
        /// nothing opens.
        /// </summary>
        public DelegateCommand OpenItemCommand =>
            GetCommand<DelegateCommand, BaseChildControl>(() => OpenItemCommand, window =>
            {
                long? itemId = SelectedModel?.ItemId;
                if (!itemId.HasValue)
                {
                    return;
                }
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Item, itemId, null, null);
            });

        #endregion

        #region Bindable Properties
        public SuggestStockBreakdownsDetailedPanelViewModel SuggestStockBreakdownsDetailedPanel { get; set; }

        public SuggestPurchaseOrderSettingsEditViewModel SuggestPurchaseOrderSettingsEditViewModel { get; set; }
        public ItemQuickViewDetailedPanelViewModel ItemQuickViewDetailedPanel { get; set; }

        /// <summary>
        /// Default view over Items, created in InitializeInternal with FilterItems as its filter;
        /// GetVisibleItems calls that filter, so it is usable only after initialization.
        /// </summary>
        public ICollectionView ItemsView { get; set; }

        /// <summary>
        /// Written directly by SelectionChanged so the value can be recomputed without going
        /// through the setter.
        /// </summary>
        private bool _selectedAll;
        public bool SelectedAll
        {
            get => _selectedAll;
            set { _selectedAll = value; RaisePropertyChanged(() => SelectedAll); }
        }

        /// <summary>
        /// Read by FilterItems; the setter does not refresh ItemsView, so rows reappear only on the
        /// next view refresh.
        /// </summary>
        private bool _showZeroSuggested;
        public bool ShowZeroSuggested
        {
            get => _showZeroSuggested;
            set { _showZeroSuggested = value; RaisePropertyChanged(() => ShowZeroSuggested); }
        }

        private ObservableRangeCollection<NameDto> _departments;
        public ObservableRangeCollection<NameDto> Departments
        {
            get => _departments;
            set { _departments = value; RaisePropertyChanged(() => Departments); }
        }

        private NameDto _selectedDepartment;
        public NameDto SelectedDepartment
        {
            get => _selectedDepartment;
            set { _selectedDepartment = value; RaisePropertyChanged(() => SelectedDepartment); }
        }

        private string _itemName;
        public string ItemName
        {
            get => _itemName;
            set { _itemName = value; RaisePropertyChanged(() => ItemName); }
        }

        private string _description;
        public string Description
        {
            get => _description;
            set { _description = value; RaisePropertyChanged(() => Description); }
        }

        private string _manufacturingNumber;
        public string ManufacturingNumber
        {
            get => _manufacturingNumber;
            set { _manufacturingNumber = value; RaisePropertyChanged(() => ManufacturingNumber); }
        }

        private decimal? _safetyStock;
        public decimal? SafetyStock
        {
            get => _safetyStock;
            set { _safetyStock = value; RaisePropertyChanged(() => SafetyStock); }
        }

        private ObservableRangeCollection<VendorListDto> _vendors;
        public ObservableRangeCollection<VendorListDto> Vendors
        {
            get => _vendors;
            set { _vendors = value; RaisePropertyChanged(() => Vendors); }
        }

        private VendorListDto _selectedVendor;
        public VendorListDto SelectedVendor
        {
            get => _selectedVendor;
            set { _selectedVendor = value; RaisePropertyChanged(() => SelectedVendor); }
        }

        private ObservableRangeCollection<NameDto> _outboundWarehouses;
        public ObservableRangeCollection<NameDto> OutboundWarehouses
        {
            get => _outboundWarehouses;
            set { _outboundWarehouses = value; RaisePropertyChanged(() => OutboundWarehouses); }
        }

        private ObservableRangeCollection<NameDto> _selectedOutboundWarehouses;
        public ObservableRangeCollection<NameDto> SelectedOutboundWarehouses
        {
            get => _selectedOutboundWarehouses;
            set { _selectedOutboundWarehouses = value; RaisePropertyChanged(() => SelectedOutboundWarehouses); }
        }

        public bool _onlyOutboundInStock; 
        public bool OnlyOutboundInStock
        {
            get => _onlyOutboundInStock;
            set { _onlyOutboundInStock = value; RaisePropertyChanged(() => OnlyOutboundInStock); }
        }


        private ObservableCollection<BrandDto> _brands;
        public ObservableCollection<BrandDto> Brands
        {
            get => _brands;
            set { _brands = value; RaisePropertyChanged(() => Brands); }
        }

        private ObservableCollection<BrandDto> _selectedBrands;
        public ObservableCollection<BrandDto> SelectedBrands
        {
            get => _selectedBrands;
            set { _selectedBrands = value; RaisePropertyChanged(() => SelectedBrands); }
        }

        private ObservableCollection<NameDescriptionDto> _categories;
        public ObservableCollection<NameDescriptionDto> Categories
        {
            get => _categories;
            set { _categories = value; RaisePropertyChanged(() => Categories); }
        }

        private ObservableCollection<NameDescriptionDto> _selectedCategories;
        public ObservableCollection<NameDescriptionDto> SelectedCategories
        {
            get => _selectedCategories;
            set { _selectedCategories = value; RaisePropertyChanged(() => SelectedCategories); }
        }

        private ObservableCollection<NameDescriptionDto> _itemClasses;
        public ObservableCollection<NameDescriptionDto> ItemClasses
        {
            get => _itemClasses;
            set { _itemClasses = value; RaisePropertyChanged(() => ItemClasses); }
        }

        private ObservableCollection<NameDescriptionDto> _selectedItemClasses;
        public ObservableCollection<NameDescriptionDto> SelectedItemClasses
        {
            get => _selectedItemClasses;
            set { _selectedItemClasses = value; RaisePropertyChanged(() => SelectedItemClasses); }
        }

        /// <summary>
        /// Drives most branching: TransferOrder adds the from-warehouse figures, columns and split
        /// of quantities, PurchaseOrderRequest and PurchaseOrder choose the Save path.
        /// </summary>
        private SuggestStockMode _suggestStockMode;
        public SuggestStockMode SuggestStockMode
        {
            get => _suggestStockMode;
            set { _suggestStockMode = value; RaisePropertyChanged(() => SuggestStockMode); }
        }

        private NameDto _transferFromWarehouse;
        public NameDto TransferFromWarehouse
        {
            get => _transferFromWarehouse;
            set { _transferFromWarehouse = value; RaisePropertyChanged(() => TransferFromWarehouse); }
        }

        private NameDto _transferToWarehouse;
        public NameDto TransferToWarehouse
        {
            get => _transferToWarehouse;
            set { _transferToWarehouse = value; RaisePropertyChanged(() => TransferToWarehouse); }
        }

        private bool _excludeRequests;
        public bool ExcludeRequests
        {
            get => _excludeRequests;
            set { _excludeRequests = value; RaisePropertyChanged(() => ExcludeRequests); }
        }

        private bool _includeSaleOrders;
        public bool IncludeSaleOrders
        {
            get => _includeSaleOrders;
            set { _includeSaleOrders = value; RaisePropertyChanged(() => IncludeSaleOrders); }
        }

        /// <summary>
        /// The base load is not run on init; InitializeInternal calls RefreshData itself once the
        /// input model, warehouses and SLT flag are in place.
        /// </summary>
        public override bool AutoLoadOnInit => false;

        /// <summary>
        /// Taken from the "InputParameter" view parameter when present, otherwise replaced by a
        /// default instance during initialization, so later code reads it without null checks.
        /// </summary>
        public SuggestStockInputModel InputModel { get; set; }
        /// <summary>
        /// Holds only the destination warehouse from the input model; it supplies
        /// Filter.WarehouseIds and the warehouses for the transaction figures.
        /// </summary>
        protected IList<NameDto> AppliedWarehouses { get; set; }
        /// <summary>
        /// Set by Apply and cleared by any refresh that is not external; while set, the Forecast
        /// and Suggest columns show and RefreshExistingData recomputes suggestions instead of
        /// reloading.
        /// </summary>
        protected SuggestPurchaseOrderSettingsModel AppliedSettingsModel { get; set; }
        /// <summary>
        /// Set once from the module settings before the first load; read by the SLT column
        /// visibility checks.
        /// </summary>
        protected bool SLTModuleIsEnabled { get; set; }
        protected bool ShowActualSold { get; set; }

        private NameDto _selectedFilterPurchaseOrder;
        public NameDto SelectedFilterPurchaseOrder
        {
            get => _selectedFilterPurchaseOrder;
            set { _selectedFilterPurchaseOrder = value; RaisePropertyChanged(() => SelectedFilterPurchaseOrder); }
        }

        private ObservableRangeCollection<NameDto> _filterPurchaseOrders;
        public ObservableRangeCollection<NameDto> FilterPurchaseOrders
        {
            get => _filterPurchaseOrders;
            set { _filterPurchaseOrders = value; RaisePropertyChanged(() => FilterPurchaseOrders); }
        }

        private NameDto _selectedFilterTransferOrder;
        public NameDto SelectedFilterTransferOrder
        {
            get => _selectedFilterTransferOrder;
            set { _selectedFilterTransferOrder = value; RaisePropertyChanged(() => SelectedFilterTransferOrder); }
        }

        private ObservableRangeCollection<NameDto> _filterTransferOrders;
        public ObservableRangeCollection<NameDto> FilterTransferOrders
        {
            get => _filterTransferOrders;
            set { _filterTransferOrders = value; RaisePropertyChanged(() => FilterTransferOrders); }
        }

        private bool _showOnlyAvailable;
        public bool ShowOnlyAvailable
        {
            get => _showOnlyAvailable;
            set { _showOnlyAvailable = value; RaisePropertyChanged(() => ShowOnlyAvailable); }
        }

        private bool _showOnlyAvailableOnWarehouseFrom;
        public bool ShowOnlyAvailableOnWarehouseFrom
        {
            get => _showOnlyAvailableOnWarehouseFrom;
            set { _showOnlyAvailableOnWarehouseFrom = value; RaisePropertyChanged(() => ShowOnlyAvailableOnWarehouseFrom); }
        }

        private bool _hasStockOnFromStoreAndZeroQtyOnToStore;
        public bool HasStockOnFromStoreAndZeroQtyOnToStore
        {
            get => _hasStockOnFromStoreAndZeroQtyOnToStore;
            set { _hasStockOnFromStoreAndZeroQtyOnToStore = value; RaisePropertyChanged(() => HasStockOnFromStoreAndZeroQtyOnToStore); }
        }

        private bool _underSafetyStock;
        public bool UnderSafetyStock
        {
            get => _underSafetyStock;
            set { _underSafetyStock = value; RaisePropertyChanged(() => UnderSafetyStock); }
        }

        private decimal? _salePriceFrom;
        public decimal? SalePriceFrom
        {
            get => _salePriceFrom;
            set { _salePriceFrom = value; RaisePropertyChanged(() => SalePriceFrom); }
        }

        private decimal? _salePriceTo;
        public decimal? SalePriceTo
        {
            get => _salePriceTo;
            set { _salePriceTo = value; RaisePropertyChanged(() => SalePriceTo); }
        }

        private decimal? _inStockFrom;
        public decimal? InStockFrom
        {
            get => _inStockFrom;
            set { _inStockFrom = value; RaisePropertyChanged(() => InStockFrom); }
        }

        private decimal? _inStockTo;
        public decimal? InStockTo
        {
            get => _inStockTo;
            set { _inStockTo = value; RaisePropertyChanged(() => InStockTo); }
        }

        private bool _withNoBrands;
        public bool WithNoBrands
        {
            get => _withNoBrands;
            set { _withNoBrands = value; RaisePropertyChanged(() => WithNoBrands); }
        }

        private bool _withNoDepartment;
        public bool WithNoDepartment
        {
            get => _withNoDepartment;
            set { _withNoDepartment = value; RaisePropertyChanged(() => WithNoDepartment); }
        }

        private bool _withNoCategories;
        public bool WithNoCategories
        {
            get => _withNoCategories;
            set { _withNoCategories = value; RaisePropertyChanged(() => WithNoCategories); }
        }

        private bool _withNoItemClass;
        public bool WithNoItemClass
        {
            get => _withNoItemClass;
            set { _withNoItemClass = value; RaisePropertyChanged(() => WithNoItemClass); }
        }

        private bool _showOnlyRequests;
        public bool ShowOnlyRequests
        {
            get => _showOnlyRequests;
            set { _showOnlyRequests = value; RaisePropertyChanged(() => ShowOnlyRequests); }
        }

        private bool _showOnlyNotInStock;
        public bool ShowOnlyNotInStock
        {
            get => _showOnlyNotInStock;
            set { _showOnlyNotInStock = value; RaisePropertyChanged(() => ShowOnlyNotInStock); }
        }

        private bool _excludeIncomingPo;
        public bool ExcludeIncomingPo
        {
            get => _excludeIncomingPo;
            set { _excludeIncomingPo = value; RaisePropertyChanged(() => ExcludeIncomingPo); }
        }

        /// <summary>
        /// True only when a vendor with an id is chosen; gates the Last Cost and List Cost columns.
        /// </summary>
        private bool ShowVendor => SelectedVendor?.Id != null;

        /// <summary>
        /// Passes a copy of the breakdown list to the panel.
        /// </summary>
        public void ShowBreakdownsDetailedPanel(IList<SuggestPurchaseOrderBreakdownDto> breakdowns)
        {
            SuggestStockBreakdownsDetailedPanel.Show(breakdowns.ToList());
        }
        
        /// <summary>
        /// Asks the purchase order service to compute suggestions for the settings, then writes
        /// them into the rows and fills their order quantities.
        /// </summary>
        public async Task Apply(SuggestPurchaseOrderSettingsModel model)
        {
            IList<SuggestPurchaseOrderDto> initialData = await this._purchaseOrderService.CalculateSuggestPurchaseOrderItemsAsync(model);
            await this.Apply(model, initialData, true);
        }

        /// <summary>
        /// Shows the computed suggestion on the grid: each row of a suggested item takes its
        /// forecast figures (fillOrderQty also fills its order quantity), and the settings are kept
        /// as the applied ones, which shows the forecast columns.
        /// </summary>
        public Task Apply(SuggestPurchaseOrderSettingsModel model, IList<SuggestPurchaseOrderDto> suggestions, bool fillOrderQty)
        {
            AppliedSettingsModel = model;

            // Items can be null before the first load, in which case only the column and view
            // refresh below happen.
            foreach (var item in Items ?? Enumerable.Empty<SuggestStockItemViewModel>())
            {
                // A row with a warehouse takes only a suggestion for that warehouse; a row without
                // one takes the first suggestion for its item. Example: row for item 5 with no
                // warehouse and suggestions (5, W1), (5, W2) takes the W1 entry; a row for item 5
                // at W2 takes the W2 entry.
                var suggestion = suggestions?.FirstOrDefault(x => x.ItemId == item.ItemId
                                                                  && (item.Warehouse?.Id == null || x.WarehouseId == item.Warehouse.Id));

                if (suggestion != null)
                {
                    item.ApplySuggestion(suggestion, fillOrderQty);
                }
            }

            // AppliedSettingsModel is now set, so refreshing the selector shows the forecast
            // columns; refreshing the view re-runs FilterItems because SuggestQty changed and
            // zero-suggested rows may now hide.
            ColumnSelector.Refresh();
            ItemsView?.Refresh();

            // All work is synchronous; the Task return only matches the awaited call sites.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Takes the rows of the given items off the grid, as their quantities are now on an
        /// order.
        /// </summary>
        private Task RemoveSuggestedItemsFromBaseControlGrid(IList<long> itemIds)
        {
            // Nothing to remove when the grid is not loaded or the order had no item ids.
            if (Items == null || itemIds == null || itemIds.Count == 0)
            {
                return Task.CompletedTask;
            }

            // Every row of a listed item is removed, whatever its warehouse; rows without an item
            // id always stay.
            var rows = Items.Where(x => x.ItemId.HasValue && itemIds.Contains(x.ItemId.Value)).ToList();

            Items.RemoveRange(rows);
            // The removal raises a collection change on the view, whose handler recomputes
            // SelectedAll and command states.
            ItemsView?.Refresh();

            return Task.CompletedTask;
        }

        /// <summary>
        /// SelectedAll becomes true only when every visible row is selected; with no visible rows
        /// All returns true. The command states are re-evaluated because Save, Delete and Clear
        /// depend on the selection.
        /// </summary>
        public void SelectionChanged()
        {
            IList<SuggestStockItemViewModel> visibleItems = GetVisibleItems();
            _selectedAll = visibleItems.All(x => x.Selected);
            RaisePropertyChanged(() => SelectedAll);
            RaiseCanExecuteChanged();
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Visibility functions are stored, not evaluated here, so each ColumnSelector.Refresh
        /// re-reads the current mode, vendor, applied settings, request filter and SLT flag.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            // Resolves a fresh column instance from the container for each column name.
            ColumnSelectorItemViewModel CreateColumn(string name, Func<bool> isVisibleFunc = null)
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map(name, true, isVisibleFunc, null);
                return column;
            }

            var columns = new List<ColumnSelectorItemViewModel>
            {
                CreateColumn("Name"),
                CreateColumn("MP#"),
                CreateColumn("Description"),
                CreateColumn("Price"),
                CreateColumn("Last Cost", () => ShowVendor),
                CreateColumn("List Cost", () => ShowVendor),
                CreateColumn("Safety Stock"),
                CreateColumn("Available"),
                CreateColumn("Allocated"),
                CreateColumn("Sold (Preffered Store From)", CanShowWarehouseFromColumn),
                CreateColumn("Available (Preffered Store From)", CanShowWarehouseFromColumn),
                CreateColumn("Incoming (Preffered Store From)", CanShowWarehouseFromColumn),
                CreateColumn("Requested (Preffered Store From)", () => CanShowWarehouseFromColumn() && CanShowRequestedQtyColumn()),
                CreateColumn("SLT (Preffered Store From)", () => CanShowWarehouseFromColumn() && CanShowSltColumn()),
                CreateColumn("Vendor Stock", () => SelectedOutboundWarehouses?.Count > 0),
                CreateColumn("Not Reserved"),
                CreateColumn("Requested", CanShowRequestedQtyColumn),
                CreateColumn("Incoming PO"),
                CreateColumn("SLT", CanShowSltColumn),
                CreateColumn("Sold last 30 Days"),
                CreateColumn("Sold last 31-60 days"),
                CreateColumn("Sold Last 61-90 days"),
                CreateColumn("Sold Over 90 Days"),
                CreateColumn("Sold", () => ShowActualSold),
                CreateColumn("Forecast", CanShowForecastColumns),
                CreateColumn("Suggest", CanShowForecastColumns),
                CreateColumn("Order Qty"),
                CreateColumn("PO Req", CanShowPoRequest)
            };

            return await ColumnSelector.Init(columns, "SuggestStock", true);
        }

        /// <summary>
        /// Each result becomes a row resolved from the container, linked back to this view model so
        /// rows can reach the parent.
        /// </summary>
        protected override IEnumerable<SuggestStockItemViewModel> MapSearchResultToItems(IEnumerable<ItemListModel> items)
        {
            List<SuggestStockItemViewModel> viewModels = new List<SuggestStockItemViewModel>();

            foreach (ItemListModel model in items)
            {
                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<SuggestStockItemViewModel>();
                viewModel.Model = model;
                viewModel.ParentViewModel = this;
                // Starting at 0 rather than null keeps the row out of CanSave and GetSaveModel
                // until a quantity is entered, while still counting for CanClearSuggestQty.
                viewModel.OrderQty = 0M; // Default order quantity

                // In transfer mode the row's warehouse is the destination; Apply matches
                // suggestions on it and GetSaveModel uses it as ToId.
                if (SuggestStockMode == SuggestStockMode.TransferOrder)
                {
                    viewModel.Warehouse = InputModel.WarehouseTo;
                }

                // Row initialization is started without awaiting, so mapping returns before the
                // rows finish initializing.
                viewModel.Initialize().Forget();
                viewModels.Add(viewModel);
            }
            return viewModels;
        }

        /// <summary>
        /// Removes the selected visible rows, or the focused row when none is selected; only the
        /// local collection changes.
        /// </summary>
        protected override Task Delete()
        {
            List<SuggestStockItemViewModel> itemsToDelete = GetVisibleItems().Where(c => c.Selected).ToList();
            // With no selection and no focused row the list stays empty and RemoveRange removes
            // nothing.
            if (itemsToDelete.Count == 0 && SelectedModel != null)
            {
                itemsToDelete.Add(SelectedModel);
            }
            Items.RemoveRange(itemsToDelete);
            ItemsView.Refresh(); // Refresh the view after modifying the source collection
            return Task.CompletedTask;
        }

        /// <summary>
        /// Loads stock figures for all rows with two batched service calls, then distributes them
        /// to each row by item id and warehouse.
        /// </summary>
        protected override async Task<bool> ActionAfterMapping(IList<SuggestStockItemViewModel> items)
        {
            if (items == null || items.Count == 0)
            {
                return true; // No items to process further
            }

            // Warehouse ids come from the applied warehouses, plus the source warehouse in
            // transfer mode. Example: destination 3 and source 7 give [3, 7].
            var warehousesForDataLoad = AppliedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).Distinct().ToList() ?? new List<long>();
            if (SuggestStockMode == SuggestStockMode.TransferOrder && TransferFromWarehouse?.Id.HasValue == true)
            {
                warehousesForDataLoad.Add(TransferFromWarehouse.Id.Value);
            }

            // One entry per item and unit of measure pair, skipping rows without an item id.
            var itemUomParams = items.Where(x => x.ItemId.HasValue)
                                     .Select(x => new ItemUomParamDto { ItemId = x.ItemId.Value, UnitOfMeasureId = x.UnitOfMeasureId })
                                     .Distinct().ToList();

            var transactionsInfoFilter = new ItemTransactionsInfoFilter
            {
                Ids = itemUomParams,
                WarehouseIds = warehousesForDataLoad
            };
            // Grouping by warehouse returns one entry per item and warehouse, which the lookups
            // below need to tell source figures from destination figures.
            if (SuggestStockMode == SuggestStockMode.TransferOrder)
            {
                transactionsInfoFilter.GroupByWarehouse = true;
            }

            IList<InventoryTransactionHistoryDto> transactionsInfo = await _itemService.LoadItemTransactionsInfoAsync(transactionsInfoFilter);
            
            var itemIds = items.Where(x => x.ItemId.HasValue).Select(x => x.ItemId.Value).ToList();
            IList<SellingItemAdditionalInfoModel> allItemAdditionalInfo = await _itemService.LoadSellingItemsAdditionalInfo(new LoadSellingItemsAdditionalInfoModel { Ids = itemIds });

            // False when there is no current user.
            bool currentUserCanSetRateLowerThanPriceLevels = _securityManager.CurrentUser?.Roles.Contains(UserRoles.WarehouseAssistant) ?? false;


            foreach (SuggestStockItemViewModel item in items)
            {
                InventoryTransactionHistoryDto transactionInfo = null;

                if (SuggestStockMode == SuggestStockMode.TransferOrder)
                {
                    // Source warehouse figures: income is in-transit plus incoming PO, for example
                    // 4 in transit and 6 incoming give 10.
                    var fromStoreInfo = transactionsInfo.FirstOrDefault(x => x.Id == item.ItemId && x.WarehouseId == TransferFromWarehouse?.Id);
                    if (fromStoreInfo != null)
                    {
                        item.FromStoreActualSold = fromStoreInfo.Sold;
                        item.FromStoreAvailableQty = fromStoreInfo.Available;
                        item.FromStoreIncome = fromStoreInfo.InTransit + fromStoreInfo.IncomingPO;
                        item.CanSetRateLowerThanPriceLevels = currentUserCanSetRateLowerThanPriceLevels;
                        // Filter.ExcludeItemWithRequests mirrors ExcludeRequests from the last
                        // ApplySearchParams; when requests are excluded the requested figure stays
                        // unset, matching the hidden Requested columns.
                        if (!Filter.ExcludeItemWithRequests)
                        {
                            item.FromStoreRequested = fromStoreInfo.TransferRequested + fromStoreInfo.PoRequested;
                        }
                        item.FromStoreSltQty = fromStoreInfo.SltQty;
                    }
                    // The row's main figures come from the destination warehouse.
                    transactionInfo = transactionsInfo.FirstOrDefault(x => x.Id == item.ItemId && x.WarehouseId == TransferToWarehouse?.Id);
                }
                else
                {
                    // Outside transfer mode the first entry for the item is used.
                    transactionInfo = transactionsInfo.FirstOrDefault(x => x.Id == item.ItemId);
                }
                
                // Null when the service returned no additional info for the item.
                item.AdditionalInfoModel = allItemAdditionalInfo.FirstOrDefault(x => x.ItemId == item.ItemId);

                // The List price level is chosen as the default rate; null when the row has no
                // rates or no List level.
                item.SelectedPriceLevelRate = item.PriceLevelRates?.FirstOrDefault(x => x.PriceLevelType == PriceLevelType.List);


                if (transactionInfo != null)
                {
                    item.UnitOfMeasure = transactionInfo.UnitOfMeasure;
                    item.ActualSold = transactionInfo.Sold;
                    item.AvailableQty = transactionInfo.Available;
                    // Income comes from the search result's IncomingPo, not from the transaction
                    // info.
                    item.Income = item.Model.IncomingPo;
                    if (!Filter.ExcludeItemWithRequests)
                    {
                        item.Requested = transactionInfo.TransferRequested + transactionInfo.PoRequested;
                    }
                    item.SltQty = transactionInfo.SltQty;
                }
            }
            // Always reports success; rows without transaction info keep their mapped values.
            return true;
        }

        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();
            if (ViewParams.HasValue<SuggestStockInputModel>("InputParameter"))
            {
                InputModel = ViewParams.Get<SuggestStockInputModel>("InputParameter");
            }
        }

        /// <summary>
        /// Copies every bindable filter property into Filter before each search, after the base
        /// implementation has run.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams(); // Call base implementation first

            ((NameFilter)Filter).Name = ItemName;
            Filter.Description = Description;
            Filter.ManufactureNumber = ManufacturingNumber;
            Filter.PurchaseOrderId = SelectedFilterPurchaseOrder?.Id;
            Filter.TransferOrderId = SelectedFilterTransferOrder?.Id;
            // Only inventory and assembly items are searched and supported.
            Filter.SupportedItemTypes = new List<ItemType> { ItemType.InventoryItem, ItemType.AssemblyItem };
            Filter.ItemTypes = new List<ItemType> { ItemType.InventoryItem, ItemType.AssemblyItem };
            Filter.DepartmentId = SelectedDepartment?.Id;
            Filter.ActiveState = ActiveState.Active;
            ((NameFilter)Filter).VendorId = SelectedVendor?.Id;
            Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.ItemClassIds = SelectedItemClasses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.NotCalculateStockAvailableAllocated = true;
            Filter.FastLoad = true;
            Filter.ExtendedView = false;
            // Null when no warehouse was applied; duplicate ids are dropped.
            Filter.WarehouseIds = AppliedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).Distinct().ToList();
            Filter.OnlyAvailableInStock = ShowOnlyAvailable;

            // The source warehouse criteria are set only in transfer mode.
            if (SuggestStockMode == SuggestStockMode.TransferOrder)
            {
                Filter.SecondaryWarehouseId = TransferFromWarehouse?.Id;
                Filter.OnlyAvailableOnSecondaryWarehouse = ShowOnlyAvailableOnWarehouseFrom;
                Filter.HasStockOnFromStoreAndZeroQtyOnToStore = HasStockOnFromStoreAndZeroQtyOnToStore;
            }

            Filter.CalculateRequests = true;
            // Also read later by ActionAfterMapping and the Requested column check.
            Filter.ExcludeItemWithRequests = ExcludeRequests;
            Filter.SafetyStockQty = SafetyStock;
            Filter.OutboundWarehouseIds = SelectedOutboundWarehouses?.Select(x => x.Id.Value).ToList();
            Filter.OnlyOutboundInStock = OnlyOutboundInStock;
            Filter.UnderSafetyStock = UnderSafetyStock;
            Filter.SalePriceFrom = SalePriceFrom;
            Filter.SalePriceTo = SalePriceTo;
            Filter.InStockFrom = InStockFrom;
            Filter.InStockTo = InStockTo;
            Filter.WithNoBrands = WithNoBrands;
            Filter.WithNoCategories = WithNoCategories;
            Filter.WithNoDepartment = WithNoDepartment;
            Filter.WithNoItemClass = WithNoItemClass;
            Filter.ShowOnlyRequests = ShowOnlyRequests;
            Filter.ShowOnlyNotInStock = ShowOnlyNotInStock;
            Filter.ExcludeIncomingPo = ExcludeIncomingPo;
            Filter.LoadAdditionalData = true;
            Filter.IncludeSaleOrdersInAdditionalData = IncludeSaleOrders;

            // Refreshes columns because the Requested column depends on the exclude-requests flag
            // just written.
            ColumnSelector?.Refresh();
        }

        /// <summary>
        /// Order matters: the view must exist before any load so FilterItems applies, the mode,
        /// warehouses, source order and SLT flag must be set before the first RefreshData, and the
        /// dictionary lists load afterwards.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await SuggestPurchaseOrderSettingsEditViewModel.Initialize();
            await SuggestStockBreakdownsDetailedPanel.Initialize();
            await ItemQuickViewDetailedPanel.Initialize();

            ItemsView = CollectionViewSource.GetDefaultView(Items);
            ItemsView.Filter = FilterItems;
            // Uses the WPF weak event manager, so the subscription does not keep this view model
            // alive; DestroyInternal removes it.
            CollectionChangedEventManager.AddHandler(ItemsView, OnCollectionChanged);

            var result = await base.InitializeInternal();

            InputModel ??= new SuggestStockInputModel();
            SuggestStockMode = InputModel.SuggestStockMode;
            // The vendor comes from the input model; the field is set and the change raised
            // explicitly.
            _selectedVendor = InputModel.SelectedVendor;
            RaisePropertyChanged(() => SelectedVendor);


            if (SuggestStockMode == SuggestStockMode.TransferOrder)
            {
                TransferFromWarehouse = InputModel.WarehouseFrom;
                TransferToWarehouse = InputModel.WarehouseTo;
                // The settings panel's preferred source location follows the transfer source
                // warehouse.
                SuggestPurchaseOrderSettingsEditViewModel.PrefferedLocationFrom = InputModel.WarehouseFrom;
            }

            if (InputModel.WarehouseTo != null)
            {
                // The destination warehouse becomes the only applied warehouse and is also passed
                // to the settings panel.
                AppliedWarehouses = new List<NameDto> { InputModel.WarehouseTo };
                await SuggestPurchaseOrderSettingsEditViewModel.SetWarehouseTo(InputModel.WarehouseTo);
            }

            // Read before the first column refresh so the SLT columns show correctly on the first
            // load.
            SLTModuleIsEnabled = await _modulesSettingsStorage.CanUseModuleAsync(ModuleType.Slt);

            // Pre-selects the source order as a filter; ClearFilter restores the same value so
            // clearing keeps it.
            if (InputModel != null && InputModel.FilterBySourceOrder)
            {
                if (SuggestStockMode == SuggestStockMode.PurchaseOrder)
                {
                    _selectedFilterPurchaseOrder = new NameDto { Id = InputModel.OrderId, Name = InputModel.OrderNumber, BusinessObjectType = InputModel.OrderType };
                    RaisePropertyChanged(() => SelectedFilterPurchaseOrder);
                }
                else if (SuggestStockMode == SuggestStockMode.TransferOrder)
                {
                    _selectedFilterTransferOrder = new NameDto { Id = InputModel.OrderId, Name = InputModel.OrderNumber, BusinessObjectType = InputModel.OrderType };
                    RaisePropertyChanged(() => SelectedFilterTransferOrder);
                }
            }

            ColumnSelector?.Refresh();
            // First load runs with empty brand, category and item class selections, since those
            // lists are filled only afterwards.
            await RefreshData(); // Initial data load

            // Selections start empty, so Filter.BrandIds, CategoryIds and ItemClassIds are empty
            // lists on later searches until the user picks values.
            var brandsDto = await _brandService.GetAll();
            Brands = new ObservableCollection<BrandDto>(brandsDto);
            SelectedBrands = new ObservableCollection<BrandDto>();

            IList<CategoryDto> categoriesDto = await _categoryService.GetAll(false, false);
            Categories = new ObservableCollection<NameDescriptionDto>(categoriesDto);
            SelectedCategories = new ObservableCollection<NameDescriptionDto>();


            IList<ItemClassDto> itemClassesDto = await _itemClassService.GetAll();
            ItemClasses = new ObservableCollection<NameDescriptionDto>(itemClassesDto);
            SelectedItemClasses = new ObservableCollection<NameDescriptionDto>();

            return result;
        }

        protected override void AttachEvents()
        {
            base.AttachEvents();
            // Either message removes the rows of items placed on the saved order, with this view
            // model as the recipient.
            Messenger.Register<PurchaseOrderModel>(EventMessageTypes.PurchaseOrderSaved, PurchaseOrderOrderSaved, this);
            Messenger.Register<long>(EventMessageTypes.AddedOrUpdatedTransferOrder, AddedOrUpdatedTransferOrder, this);
        }

        /// <summary>
        /// Destroys and releases the settings and breakdown panels, then detaches the collection
        /// change handler added in InitializeInternal.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            if (SuggestPurchaseOrderSettingsEditViewModel != null)
            {
                SuggestPurchaseOrderSettingsEditViewModel?.Destroy();
                SuggestPurchaseOrderSettingsEditViewModel = null;
            }

            if (SuggestStockBreakdownsDetailedPanel != null)
            {
                SuggestStockBreakdownsDetailedPanel?.Destroy();
                SuggestStockBreakdownsDetailedPanel = null;
            }
            CollectionChangedEventManager.RemoveHandler(ItemsView, OnCollectionChanged);
        }

        /// <summary>
        /// A refresh not triggered externally drops the applied suggestions, so the forecast
        /// columns hide; an external refresh keeps them. The selector refresh re-evaluates column
        /// visibility either way.
        /// </summary>
        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            if (!externalRefresh)
            {
                AppliedSettingsModel = null;
            }
            await base.RefreshDataInternal(externalRefresh);
            ColumnSelector.Refresh();
        }

        /// <summary>
        /// Resets the backing fields directly and raises one change for all properties, so no
        /// setter fires per field. The vendor goes back to the input model's vendor rather than
        /// null, and outbound warehouse and dictionary selections become new empty collections.
        /// </summary>
        protected override Task ClearFilter()
        {
            _itemName = null;
            _manufacturingNumber = null;
            _selectedVendor = InputModel?.SelectedVendor;
            _selectedOutboundWarehouses = new ObservableRangeCollection<NameDto>();
            _onlyOutboundInStock = false;
            _description = null;
            _safetyStock = null;
            _selectedDepartment = null;
            _selectedBrands = new ObservableCollection<BrandDto>();
            _selectedCategories = new ObservableCollection<NameDescriptionDto>();
            _selectedItemClasses = new ObservableCollection<NameDescriptionDto>();
            _excludeRequests = false;
            _showOnlyAvailable = false;
            _showOnlyAvailableOnWarehouseFrom = false;
            _hasStockOnFromStoreAndZeroQtyOnToStore = false;
            _underSafetyStock = false;
            _salePriceFrom = null;
            _salePriceTo = null;
            _inStockFrom = null;
            _inStockTo = null;
            _withNoBrands = false;
            _withNoCategories = false;
            _withNoDepartment = false;
            _withNoItemClass = false;
            _excludeIncomingPo = false;
            _showOnlyNotInStock = false;
            _showOnlyRequests = false;


            // Restores the source order filter set at initialization when the window was opened
            // for a source order.
            if (InputModel != null && InputModel.FilterBySourceOrder)
            {
                if (SuggestStockMode == SuggestStockMode.PurchaseOrder)
                {
                    _selectedFilterPurchaseOrder = new NameDto { Id = InputModel.OrderId, Name = InputModel.OrderNumber, BusinessObjectType = InputModel.OrderType};
                }
                else if (SuggestStockMode == SuggestStockMode.TransferOrder)
                {
                     _selectedFilterTransferOrder = new NameDto { Id = InputModel.OrderId, Name = InputModel.OrderNumber, BusinessObjectType = InputModel.OrderType};
                }
            }

            RaisePropertiesChanged(); // Signals all bindable properties
            ItemsView.Refresh(); // Refresh the view
            // The reload is started without awaiting, so the method returns before new data
            // arrives.
            RefreshData().Forget();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Allowed when a row is focused, or when any row in Items, visible or not, is selected.
        /// </summary>
        protected override bool CanDelete()
        {
            if (SelectedModel == null)
            {
                return Items.Any(c => c.Selected);
            }
            return true;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Hides rows whose suggestion is exactly zero unless ShowZeroSuggested is on; rows with no
        /// suggestion yet stay visible. Hidden rows are deselected as a side effect. Example:
        /// SuggestQty 0 with the flag off hides the row and clears Selected; SuggestQty null shows
        /// it.
        /// </summary>
        private bool FilterItems(object obj)
        {
            var item = (SuggestStockItemViewModel)obj;
            bool shouldShow = ShowZeroSuggested || item.SuggestQty == null || item.SuggestQty != 0M;
            if (!shouldShow) item.Selected = false; 
            return shouldShow;
        }

        /// <summary>
        /// Zeroes the order quantity of every visible row, leaving the suggested quantity as is.
        /// </summary>
        private void ClearSuggestQty()
        {
            foreach (var item in GetVisibleItems())
            {
                item.OrderQty = 0M;
            }
            this.RaiseCanExecuteChanged(); // Re-evaluate CanClearSuggestQty
        }

        private bool CanClearSuggestQty()
        {
            return GetVisibleItems().Any(x => x.OrderQty.HasValue);
        }

        /// <summary>
        /// Returns true when the page had results.
        /// </summary>
        private async Task<bool> SearchDepartmentsByName(SearchFilterModel filter)
        {
            var items = await _departmentService.Search(filter);
            // Materializes the results once so they are not enumerated again.
            var departmentDtos = items as DepartmentDto[] ?? items.ToArray();
            if (filter.Skip == 0)
                Departments = new ObservableRangeCollection<NameDto>(departmentDtos);
            else
                Departments.AddRange(departmentDtos);
            return departmentDtos.Any();
        }

        /// <summary>
        /// Shows the busy state around the modal dialog. The typed name and an empty id are put
        /// into ViewParams before the dialog opens; a returned department goes first in the list
        /// and becomes selected, and a null result changes nothing.
        /// </summary>
        private void AddNewDepartment(string departmentName)
        {
            this.Wait(true);
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = departmentName;
            var result = _navigationExplorer.ShowDepartmentEditDialog().GetOutputResult<NameDto>();
            if (result != null)
            {
                NameDto department = result;
                Departments.Insert(0, department);
                SelectedDepartment = department;
            }
            this.Wait(false);
        }

        /// <summary>
        /// Runs as an async command handler; the chosen rows and quantities come from GetSaveModel,
        /// and the mode decides where they go.
        /// </summary>
        private async void Save(BaseChildControl window)
        {
            this.Wait(true);
            IList<WarehouseTransferItemDto> saveModels = GetSaveModel();

            if (SuggestStockMode == SuggestStockMode.PurchaseOrderRequest)
            {
                // Every save model becomes a purchase order request; each split date needs both
                // quantity and date set, as their values are read directly.
                IList<CreatePurchaseOrderRequestDto> requestItems = saveModels.Select(viewModel => new CreatePurchaseOrderRequestDto
                {
                    ItemId = viewModel.ItemId,
                    Qty = viewModel.PORequest,
                    WarehouseId = viewModel.ToId,
                    UnitOfMeasureId = viewModel.UnitOfMeasure?.Id,
                    SplitDates = viewModel.SplitDates.Select(x => new SuggestQtySplitDatesModel { SuggestQty = x.Qty.Value, Date = x.Date.Value }).ToList()
                }).ToList();
                
                var result = await _purchaseOrderRequestService.CreateNew(requestItems);
                Messenger.Send(EventMessageTypes.PurchaseOrderRequestCreated, result);
                NavigationManager.CloseWindow(window);
            }
            else if (SuggestStockMode == SuggestStockMode.PurchaseOrder)
            {
                // Outside transfer mode PORequest equals the order quantity, so this keeps rows
                // with a positive quantity; with nothing left, suggestions or data are refreshed
                // instead.
                saveModels = saveModels.Where(x => x.PORequest > 0).ToList();
                if (saveModels.Count > 0)
                {
                    Messenger.Send(EventMessageTypes.PurchaseOrderAddedFromTransferredOrderPurchaseSuggestions, saveModels);
                }
                else
                {
                    await RefreshExistingData();
                }
            }
            else
            {
                // Transfer mode: rows flagged for a PO request carry their quantity in PORequest
                // (moved there by GetSaveModel) and become requests; the remaining rows with a
                // transfer quantity are sent as a transfer suggestion. Example: A with 5 and flag
                // set becomes a request, B with 3 unflagged is sent for transfer.
                IList<CreatePurchaseOrderRequestDto> requestItems = saveModels
                    .Where(x => x.POReq && x.PORequest > 0)
                    .Select(viewModel => new CreatePurchaseOrderRequestDto
                    {
                        ItemId = viewModel.ItemId,
                        Qty = viewModel.PORequest,
                        WarehouseId = viewModel.ToId,
                        UnitOfMeasureId = viewModel.UnitOfMeasure?.Id,
                        SplitDates = viewModel.SplitDates.Select(x => new SuggestQtySplitDatesModel { SuggestQty = x.Qty.Value, Date = x.Date.Value }).ToList()
                    }).ToList();
                await _purchaseOrderRequestService.CreateNew(requestItems);

                saveModels = saveModels.Where(x => x.TransferQty > 0).ToList();
                if (saveModels.Count > 0)
                {
                    Messenger.Send(EventMessageTypes.TransferOrderStockSuggested, saveModels);
                }
                else
                {
                    await RefreshExistingData();
                }
            }
        }

        /// <summary>
        /// Uses selected visible rows with a non-zero quantity, or all visible rows with one when
        /// none is selected; enabled only if at least one such row exists and none has errors.
        /// </summary>
        private bool CanSave(BaseChildControl window)
        {
            IList<SuggestStockItemViewModel> selectedItems = GetVisibleItems()
                .Where(x => x.Selected && x.OrderQty.HasValue && x.OrderQty.Value != 0M)
                .ToList();

            if (!selectedItems.Any())
            {
                // If no items are explicitly selected, consider all visible items with a non-zero quantity
                selectedItems = GetVisibleItems().Where(x => x.OrderQty.HasValue && x.OrderQty.Value != 0M).ToList();
            }
            
            if (selectedItems.Count > 0)
            {
                return selectedItems.All(x => !x.HasErrors);
            }
            return false;
        }

        /// <summary>
        /// Uses the same row choice as CanSave, then keeps only error-free rows with a positive
        /// quantity, so negative quantities never reach Save.
        /// </summary>
        private IList<WarehouseTransferItemDto> GetSaveModel()
        {
            IList<SuggestStockItemViewModel> selectedItems = GetVisibleItems()
                .Where(x => x.Selected && x.OrderQty.HasValue && x.OrderQty.Value != 0M)
                .ToList();

            if (!selectedItems.Any()) // If no specific items selected, take all visible items with quantity
            {
                selectedItems = GetVisibleItems()
                    .Where(x => x.OrderQty.HasValue && x.OrderQty.Value != 0M)
                    .ToList();
            }

            IList<WarehouseTransferItemDto> saveModels = new List<WarehouseTransferItemDto>();
            foreach (SuggestStockItemViewModel viewModel in selectedItems)
            {
                if (!viewModel.HasErrors && viewModel.OrderQty > 0)
                {
                    // ToId is 0 for rows without a warehouse; OrderQty becomes both the PO request
                    // and the quantity, and the source order id and type come from the input
                    // model.
                    var saveModel = new WarehouseTransferItemDto
                    {
                        AvailableQty = viewModel.AvailableQty ?? 0,
                        ItemId = viewModel.ItemId.Value,
                        TransferQty = 0,
                        ToId = viewModel.Warehouse?.Id ?? 0,
                        UnitOfMeasure = viewModel.UnitOfMeasure,
                        PORequest = viewModel.OrderQty ?? 0,
                        Qty = viewModel.OrderQty ?? 0,
                        POReq = viewModel.PoReq,
                        AvailableFromQty = 0,
                        SplitDates = viewModel.RequestDates ?? new List<SuggestStockDateRequestItemModel>(),
                        OriginalOrderId = InputModel.OrderId,
                        OriginalOrderType = InputModel.OrderType
                    };

                    // Example with quantity 8: unflagged gives TransferQty 8 and no PO request;
                    // flagged gives PORequest 8 and TransferQty 0.
                    if (SuggestStockMode == SuggestStockMode.TransferOrder)
                    {
                        saveModel.FromId = TransferFromWarehouse?.Id;
                        saveModel.TransferQty = viewModel.OrderQty ?? 0;
                        saveModel.PORequest = null;
                        if (saveModel.POReq)
                        {
                            saveModel.PORequest = saveModel.TransferQty;
                            saveModel.TransferQty = 0; 
                        }
                    }
                    saveModels.Add(saveModel);
                }
            }
            return saveModels;
        }
        
        /// <summary>
        /// Applies the grid filter predicate to Items in collection order, so hidden zero-suggested
        /// rows are also deselected on each call.
        /// </summary>
        private IList<SuggestStockItemViewModel> GetVisibleItems()
        {
            if (Items == null || Items.Count == 0)
            {
                return new List<SuggestStockItemViewModel>();
            }
            return Items.Where(i => ItemsView.Filter(i)).ToList();
        }

        private void SelectAll()
        {
            IList<SuggestStockItemViewModel> visibleItems = GetVisibleItems();
            // The new state is the opposite of the current overall state; SelectedAll is then
            // recomputed from the rows, and with no visible rows it becomes true.
            bool newSelectedState = !SelectedAll; // Toggle based on current overall state
            
            visibleItems.ForEach(x => x.Selected = newSelectedState);
            SelectedAll = visibleItems.All(x => x.Selected); // Update SelectedAll based on actual state
        }

        /// <summary>
        /// Any change to the grid's collection recomputes the select-all state and command
        /// availability.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SelectionChanged();
        }
        
        /// <summary>
        /// Searches vendors in every active state; Skip 0 replaces Vendors, later pages append, and
        /// true means the page had results.
        /// </summary>
        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            IList<VendorListDto> list = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), ActiveState.All, null, null, false, false));
            if (filter.Skip == 0)
                Vendors = new ObservableRangeCollection<VendorListDto>(list);
            else
                Vendors.AddRange(list);
            return list.Any();
        }
        
        /// <summary>
        /// Forecast and Suggest columns show only while suggestions are applied.
        /// </summary>
        private bool CanShowForecastColumns() => AppliedSettingsModel != null;

        /// <summary>
        /// Requested columns hide while the last search excluded items with requests.
        /// </summary>
        private bool CanShowRequestedQtyColumn() => !Filter.ExcludeItemWithRequests;

        /// <summary>
        /// The PO Req column and the source warehouse columns belong to transfer mode only.
        /// </summary>
        private bool CanShowPoRequest() => SuggestStockMode == SuggestStockMode.TransferOrder;

        private bool CanShowWarehouseFromColumn() => SuggestStockMode == SuggestStockMode.TransferOrder;

        private bool CanShowSltColumn() => SLTModuleIsEnabled;

        /// <summary>
        /// With applied suggestions, recomputes them over the current rows without reloading the
        /// list; otherwise reloads the grid, which also hides the forecast columns.
        /// </summary>
        private async Task RefreshExistingData()
        {
            if (AppliedSettingsModel != null)
            {
                await Apply(AppliedSettingsModel);
            }
            else
            {
                await RefreshDataInternal();
            }
        }

        /// <summary>
        /// Any saved purchase order removes the rows of all its items from the grid.
        /// </summary>
        private async Task PurchaseOrderOrderSaved(PurchaseOrderModel model)
        {
            IList<long> allItemIds = model.OrderItems.Where(x => x.ItemId.HasValue).Select(x => x.ItemId.Value).ToList();
            await RemoveSuggestedItemsFromBaseControlGrid(allItemIds);
        }

        /// <summary>
        /// Fetches the item ids of the given transfer order and removes their rows.
        /// </summary>
        private async Task AddedOrUpdatedTransferOrder(long purchaseOrderId)
        {
            IList<long> items = await _transferOrderService.GetTransferItems(purchaseOrderId);
            await RemoveSuggestedItemsFromBaseControlGrid(items);
        }

        /// <summary>
        /// Skip 0 replaces the order list, later pages append; true means the page had results.
        /// </summary>
        private async Task<bool> SearchPurchaseOrdersNumberByName(SearchFilterModel filter)
        {
            IList<NameDto> purchaseOrders = await _purchaseOrderService.SearchPurchaseOrdersByName(filter.GetNameFilter(), false);
            if (filter.Skip == 0)
                FilterPurchaseOrders = new ObservableRangeCollection<NameDto>(purchaseOrders);
            else
                FilterPurchaseOrders.AddRange(purchaseOrders);
            return purchaseOrders.Any();
        }

        /// <summary>
        /// Same paging rule as the purchase order search, over transfer orders.
        /// </summary>
        private async Task<bool> SearchTransferOrderNumbersByName(SearchFilterModel filter)
        {
            IList<NameDto> transferOrders = await _transferOrderService.SearchTransfersOrdersByName(filter.GetNameFilter());
            if (filter.Skip == 0)
                FilterTransferOrders = new ObservableRangeCollection<NameDto>(transferOrders);
            else
                FilterTransferOrders.AddRange(transferOrders);
            return transferOrders.Any();
        }

        /// <summary>
        /// Replaces the outbound warehouse list on each call.
        /// </summary>
        private async Task LoadOutboundWarehouses()
        {
            IList<NameDto> warehouses = await _warehouseService.GetAllOutbound();
            OutboundWarehouses = new ObservableRangeCollection<NameDto>(warehouses);
        }
        /// <summary>
        /// A null id is passed on to the quick view panel as is.
        /// </summary>
        private void OpenItemQuickView(long? id)
        {
            ItemQuickViewDetailedPanel.Show(id);
        }
        #endregion
    }
}
