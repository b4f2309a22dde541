using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Bars;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using NLog;
using OMS.Controls;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Models;
using OMS.ECommerce.Models;
using OMS.ECommerce.Models.Channel;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.Schedule;
using OMS.Domain.Models.Schedule.Common;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Helpers.Report;
using OMS.Measurements;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Filters;
using OMS.Navigation;
using OMS.Quoting;
using OMS.Quoting.Helpers;
using OMS.Quoting.Models;
using OMS.Quoting.Navigation;
using OMS.Remote.Mappers;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Reports.Client.Services;
using OMS.Resources;
using OMS.Schedule.Navigation;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionRequestPanel;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Modules;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Invoice.QuickView;
using OMS.ViewModels.Item.BrandAndCategories;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.Ecommerce;
using OMS.ViewModels.Item.ExcelUpload;
using OMS.ViewModels.Item.ItemCustomer.AssignCustomer;
using OMS.ViewModels.Item.ItemQtyPerDimensional;
using OMS.ViewModels.Item.ItemVendor;
using OMS.ViewModels.Item.RelatedItem;
using OMS.ViewModels.Item.SubstitutedItem;
using OMS.ViewModels.Item.Warehouses.DetailedPanel;
using SimpleInjector;


namespace OMS.ViewModels.Item.List
{
    public partial class ItemListViewModel : ListViewModel<ItemListModel, ItemFilter, ItemListModel>, IContainsMarkerDetailedPanel, IInvoiceDetailedPanelParent
    {
        #region Private Fields

        /// <summary>
        /// Starts as true so the loader shows from the moment the view opens, until something sets
        /// it off.
        /// </summary>
        private bool _isVisibleLoaderAnimation = true;

        /// <summary>
        /// Created with the field, so SelectedItems is never null. The same instance is returned
        /// every time, which lets bindings and UnselectAllCommand work on one shared collection.
        /// </summary>
        private ObservableCollection<ItemListModel> _selectedItems = new ObservableCollection<ItemListModel>();

        /// <summary>
        /// A boolean selector labelled "Low Safety Stock", created with true as its value.
        /// </summary>
        private readonly ValueSelector<bool> _lowSafetyStockSelector = new ValueSelector<bool>("Low Safety Stock", true);

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// public ctor
        /// </summary>
        /// <param name="viewParams"></param>
        /// <param name="itemService"></param>
        /// <param name="columnSelector"></param>
        /// <param name="navigationExplorer"></param>
        /// <param name="navigationManager"></param>
        /// <param name="createProductionRequestPanelViewModel"></param>
        /// <param name="linkedItemsVendorsViewModel"></param>
        /// <param name="messenger"></param>
        /// <param name="itemPrintService"></param>
        /// <param name="reportService"></param>
        /// <param name="departmentService"></param>
        /// <param name="messageDialog"></param>
        public ItemListViewModel(
            ViewParams viewParams,
            ItemService itemService,
            ColumnSelectorViewModel columnSelector,
            NavigationExplorer navigationExplorer,
            NavigationManager navigationManager,
            CreateProductionRequestPanelViewModel createProductionRequestPanelViewModel,
            LinkedItemsVendorsViewModel linkedItemsVendorsViewModel,
            ItemPrintService itemPrintService,
            ReportDataSourceService reportService,
            DepartmentService departmentService,
            MessageDialog messageDialog,
            DialogHelper dialogHelper,
            Messenger messenger,
            CompanySettingsProvider companySettingsProvider,
            DimensionsEditViewModel dimensionsEditViewModel,
            RelatedItemsEditViewModel relatedItemsPanel,
            SubstitutedItemsEditViewModel substitutedItemsPanel,
            QuotingNavigationExplorer quotingNavigationExplorer,
            WebPortalNavigationHelper webPortalNavigationHelper,
            PurchaseOrderRequestService purchaseOrderRequestService,
            BulkAssignBrandAndCategoriesEditViewModel bulkAssignBrandAndCategoriesPanel,
            BrandService brandService,
            CategoryService categoryService,
            LinkedItemsCustomersViewModel linkedItemsCustomersViewModel,
            CustomerTypeService customerTypeService,
            ItemStockPackingPanelViewModel itemStockPackingPanelViewModel,
            WarehouseService warehouseService,
            ModulesViewModel modulesViewModel,
            ECommerceChannelService eCommerceChannelService,
            IExcelHelper excelHelper,
            ItemsUploadPanelViewModel itemsUploadPanelViewModel,
            ItemsUploadQbPanelViewModel itemsUploadQbPanelViewModel,
            ItemClassService itemClassService,
            BulkItemsUpdateDetailedPanelViewModel bulkItemsUpdatePanelViewModel,
            ItemChannelInfoDetailedPanelViewModel itemChannelInfoDetailedPanelViewModel,
            ItemQuickViewDetailedPanelViewModel itemQuickViewDetailedPanelViewModel,
            MoveQtyBetweenLocationsDetailedPanelViewModel moveQtyBetweenLocationsDetailedPanelViewModel,
            SecurityManager securityManager,
            SyncEntityManager syncEntityManager,
            ItemQtyPerDimensionalViewModel itemQtyPerDimensionalViewModel,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            VendorService vendorService,
            ItemMapper itemMapper,
            DynamicDictionaryService dynamicDictionaryService,
            IFormBuilderSettingsManager formBuilderSettingsManager,
            CustomFieldService customFieldService,
            CustomDictionaryService customDictionaryService,
            ItemVendorPriceHistoryDetailedViewModel itemVendorPriceHistoryDetailedViewModel,
            InvoiceQuickViewPanelViewModel invoiceQuickViewPanelViewModel,
            CreateListingsByItemsDetailedViewModel createListingsByItemsDetailedViewModel,
            ScheduleNavigationExplorer scheduleNavigationExplorer,
            ItemStockStatisticDetailedPanelViewModel itemStockStatisticDetailedPanel,
            ItemByWarehouseStockStatisticDetailedPanelViewModel itemByWarehouseStockStatisticDetailedPanel) : base(viewParams, itemService,
            navigationManager, messenger)
        {
            // The services below are kept in fields for the list's later operations. The base
            // constructor already received the item service, navigation manager and messenger.
            _itemService = itemService;

            _navigationExplorer = navigationExplorer;

            _departmentService = departmentService;

            _messageDialog = messageDialog;

            _purchaseOrderRequestService = purchaseOrderRequestService;

            _itemPrintService = itemPrintService;

            _reportService = reportService;

            _dialogHelper = dialogHelper;

            _companySettingsProvider = companySettingsProvider;

            _quotingNavigationExplorer = quotingNavigationExplorer;

            _webPortalNavigationHelper = webPortalNavigationHelper;

            // The column selector is stored as a property, not a private field, so the view can
            // bind to it. InitColumnPicker works with it later during initialisation.
            ColumnSelector = columnSelector;

            _brandService = brandService;

            _categoryService = categoryService;

            _customerTypeService = customerTypeService;

            _warehouseService = warehouseService;

            _eCommerceChannelService = eCommerceChannelService;

            _excelHelper = excelHelper;

            _checkAdminVerificationManager = checkAdminVerificationManager;

            _vendorService = vendorService;

            _itemMapper = itemMapper;
            _dynamicDictionaryService = dynamicDictionaryService;
            _formBuilderSettingsManager = formBuilderSettingsManager;
            _customFieldService = customFieldService;
            _customDictionaryService = customDictionaryService;


            // Starts the type filter on ALL, so ShowWebPortalButton and
            // ShowItemOverviewAndInventoryAdjustmnet both return true before the user picks a
            // type.
            _selectedType = ItemType.All;

            DimensionsEditPanel = dimensionsEditViewModel;
            RelatedItemsPanel = relatedItemsPanel;
            SubstitutedItemsPanel = substitutedItemsPanel;

            BulkAssignBrandAndCategoriesPanel = bulkAssignBrandAndCategoriesPanel;

            CreateProductionRequestPanelViewModel = createProductionRequestPanelViewModel;
            // Gives the production request panel a back-reference to this list right after it is
            // assigned. This must happen before the panel is used.
            CreateProductionRequestPanelViewModel.ParentViewModel = this;

            LinkedItemsVendorsPanel = linkedItemsVendorsViewModel;
            // The linked vendors panel gets its back-reference to this list right after
            // assignment.
            LinkedItemsVendorsPanel.ParentViewModel = this;

            PriceHistoryDetailedPanelViewModel = itemVendorPriceHistoryDetailedViewModel;
            // The price history panel gets this list as its parent right after assignment.
            PriceHistoryDetailedPanelViewModel.ParentViewModel = this;

            InvoiceQuickViewPanel = invoiceQuickViewPanelViewModel;

            LinkedItemsCustomersPanel = linkedItemsCustomersViewModel;
            // The linked customers panel gets this list as its parent right after assignment.
            LinkedItemsCustomersPanel.ParentViewModel = this;

            ItemStockPackingPanelViewModel = itemStockPackingPanelViewModel;

            ModulesViewModel = modulesViewModel;

            ItemChannelInfoDetailedPanel = itemChannelInfoDetailedPanelViewModel;

            // Called inside the constructor, so ActiveStates is filled before the view binds to
            // it.
            InitActiveStates();

            ItemsUploadPanelViewModel = itemsUploadPanelViewModel;
            ItemsUploadQbPanelViewModel = itemsUploadQbPanelViewModel;

            _itemClassService = itemClassService;

            BulkItemsUpdatePanelViewModel = bulkItemsUpdatePanelViewModel;

            MoveQtyBetweenLocationsDetailedPanel = moveQtyBetweenLocationsDetailedPanelViewModel;

            _securityManager = securityManager;

            _syncEntityManager = syncEntityManager;

            ItemQuickViewDetailedPanel = itemQuickViewDetailedPanelViewModel;

            ItemQtyPerDimensionsViewDetailedPanel = itemQtyPerDimensionalViewModel;
            // The quantity-per-dimension panel gets this list as its parent right after
            // assignment.
            ItemQtyPerDimensionsViewDetailedPanel.ParentViewModel = this;

            CreateListingsByItemsDetailedViewModel = createListingsByItemsDetailedViewModel;
            _scheduleNavigationExplorer = scheduleNavigationExplorer;

            ItemStockStatisticDetailedPanel = itemStockStatisticDetailedPanel;
            ItemByWarehouseStockStatisticDetailedPanel = itemByWarehouseStockStatisticDetailedPanel;
        }

        #endregion Constructors

        #region Public Properties

		/// <summary>
		/// The search button runs RefreshExtra through an async command created once and reused on
		/// every later get.
		/// </summary>
		public SimpleAsyncDelegateCommand SearchCommand =>
			GetAsyncCommand<SimpleAsyncDelegateCommand>(
				() => SearchCommand,
				RefreshExtra
			);

		public ItemsUploadPanelViewModel ItemsUploadPanelViewModel { get; set; }

		public ItemsUploadQbPanelViewModel ItemsUploadQbPanelViewModel { get; set; }

		public BulkItemsUpdateDetailedPanelViewModel BulkItemsUpdatePanelViewModel { get; set; }

		/// <summary>
		/// Runs the department name search through an async command, so typing in the filter does
		/// not block the UI thread.
		/// </summary>
		public AsyncDelegateCommand<SearchFilterModel> SearchDepartmentsFilterByNameCommand => GetAsyncCommand(() => SearchDepartmentsFilterByNameCommand, SearchDepartmentsFilterByName);

        /// <summary>
        /// Takes a nullable id, so the command can be invoked when no id is given.
        /// </summary>
        public DelegateCommand OpenItemQuickViewCommand => GetCommand<DelegateCommand, long?>(() => OpenItemQuickViewCommand, OpenItemQuickView);

        /// <summary>
        /// The command parameter is passed to LoadToolTipItems as a plain object.
        /// </summary>
        public DelegateCommand LoadItemsCommand => GetCommand<DelegateCommand, object>(() => LoadItemsCommand, LoadToolTipItems);

        public ItemOverviewTabMenu SelectedTabMenu => _selectedTabMenu;

        /// <summary>
        /// Unselect all items
        /// </summary>
        public DelegateCommand UnselectAllCommand => GetCommand(() => UnselectAllCommand, () =>
        {
            // Loops over a copy made with ToList. If SetSelection changes SelectedItems, looping
            // over the live ObservableCollection would throw InvalidOperationException.
            foreach (var selectedItem in SelectedItems.ToList())
            {
                // Clears the flag on each row model so the grid no longer shows it as selected.
                // Emptying the collection alone would not change the rows.
                selectedItem.SetSelection(false);
            }

            // Empties the collection even if SetSelection already removed some entries. After this
            // the collection is always empty, including when nothing was selected.
            SelectedItems.Clear();
        });

        /// <summary>
        /// Filter customer types by name
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomerTypesByNameCommand =>
            GetAsyncCommand(() => SearchCustomerTypesByNameCommand, SearchCustomerTypesByName);

        /// <summary>
        /// Filter e-commerce channels by name
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchECommerceChannelsByNameCommand =>
            GetAsyncCommand(() => SearchECommerceChannelsByNameCommand, SearchECommerceChannelsByName);

        /// <summary>
        /// Show item warehouse stock info command
        /// </summary>
        public DelegateCommand ItemWarehouseStockInfoCommand => GetCommand(() => ItemWarehouseStockInfoCommand,
            ItemWarehouseStockInfo, CanOpenItemWarehouseStockInfo);

        /// <summary>
        /// Open move qty between locations panel
        /// </summary>
        public DelegateCommand MoveQtyBetweenLocationsCommand => GetCommand(() => MoveQtyBetweenLocationsCommand,
            MoveQtyBetweenLocations, CanMoveQtyBetweenLocations);

        /// <summary>
        /// Update stock statistics for selected items
        /// </summary>
        public SimpleAsyncDelegateCommand UpdateStockStatisticsCommand => GetAsyncCommand(
            () => UpdateStockStatisticsCommand, UpdateStockStatistics, CanUpdateStockStatistics);

        /// <summary>
        /// Bulk edit command
        /// </summary>
        public DelegateCommand ShowBulkEditCommand => GetCommand(() => ShowBulkEditCommand, ShowBulkEdit, CanShowBulkEdit);

        /// <summary>
        /// ItemQtyPerDimensional command
        /// </summary>
        public DelegateCommand ItemQtyPerDimensionalCommand => GetCommand(() => ItemQtyPerDimensionalCommand, ItemQtyPerDimensional);

        /// <summary>
        /// Item dimensions panel
        /// </summary>
        public DimensionsEditViewModel DimensionsEditPanel { get; private set; }

        /// <summary>
        /// Related items panel
        /// </summary>
        public RelatedItemsEditViewModel RelatedItemsPanel { get; private set; }

        /// <summary>
        /// Substituted items panel
        /// </summary>
        public SubstitutedItemsEditViewModel SubstitutedItemsPanel { get; private set; }

        /// <summary>
        /// Linked vendors panel
        /// </summary>
        public LinkedItemsVendorsViewModel LinkedItemsVendorsPanel { get; private set; }

        /// <summary>
        /// Production request panel view model
        /// </summary>
        public CreateProductionRequestPanelViewModel CreateProductionRequestPanelViewModel { get; private set; }

        /// <summary>
        /// Linked items customers panel
        /// </summary>
        public LinkedItemsCustomersViewModel LinkedItemsCustomersPanel { get; private set; }

        public ItemStockPackingPanelViewModel ItemStockPackingPanelViewModel { get; }

        /// <summary>
        /// Bulk assign brand and category fields view model
        /// </summary>
        public BulkAssignBrandAndCategoriesEditViewModel BulkAssignBrandAndCategoriesPanel { get; private set; }

        /// <summary>
        /// Create listings by selected items panel view model
        /// </summary>
        public CreateListingsByItemsDetailedViewModel CreateListingsByItemsDetailedViewModel { get; private set; }

        /// <summary>
        /// Show item warehouse stock info panel 
        /// </summary>
        public ItemWarehouseInfoDetailedViewModel ItemWarehouseInfoDetailedViewModel { get; private set; }

        /// <summary>
        /// Move between locations panel view model
        /// </summary>
        public MoveQtyBetweenLocationsDetailedPanelViewModel MoveQtyBetweenLocationsDetailedPanel { get; private set; }

        /// <summary>
        /// Item channel info panel
        /// </summary>
        public ItemChannelInfoDetailedPanelViewModel ItemChannelInfoDetailedPanel { get; private set; }

        /// <summary>
        /// Item quick view panel
        /// </summary>
        public ItemQuickViewDetailedPanelViewModel ItemQuickViewDetailedPanel { get; private set; }

        /// <summary>
        /// ItemQtyPerDimensionsViewDetailedPanel.
        /// </summary>
        public ItemQtyPerDimensionalViewModel ItemQtyPerDimensionsViewDetailedPanel { get; private set; }

        /// <summary>
        /// Stock figures of the selected items across all warehouses
        /// </summary>
        public ItemStockStatisticDetailedPanelViewModel ItemStockStatisticDetailedPanel { get; private set; }

        /// <summary>
        /// Stock figures of the selected items in the list's warehouse
        /// </summary>
        public ItemByWarehouseStockStatisticDetailedPanelViewModel ItemByWarehouseStockStatisticDetailedPanel { get; private set; }

        /// <summary>
        /// Vendor price history panel view model
        /// </summary>
        public ItemVendorPriceHistoryDetailedViewModel PriceHistoryDetailedPanelViewModel { get; set; }

        /// <summary>
        /// Quick view panel
        /// </summary>
        public InvoiceQuickViewPanelViewModel InvoiceQuickViewPanel { get; set; }

        /// <summary>
        /// Selected models (All selected)
        /// </summary>
        public IList<long?> SelectedModels { get => _selectedModels; set => SetProperty(() => SelectedModels, ref _selectedModels, value); }

        /// <summary>
        /// Whether all items are selected
        /// </summary>
        public bool SelectAll => _selectAll;

        /// <summary>
        /// Brands
        /// </summary>
        public ObservableCollection<BrandDto> Brands { get => _brands; set => SetProperty(() => Brands, ref _brands, value); }

        /// <summary>
        /// Selected brands
        /// </summary>
        public ObservableCollection<BrandDto> SelectedBrands => _selectedBrands;

        /// <summary>
        /// Categories
        /// </summary>
        public ObservableCollection<NameDescriptionDto> Categories { get => _categories; set => SetProperty(() => Categories, ref _categories, value); }

        public bool I { get; set; }

        /// <summary>
        /// Selected categories
        /// </summary>
        public ObservableCollection<NameDescriptionDto> SelectedCategories => _selectedCategories;

        /// <summary>
        /// Item classes
        /// </summary>
        public ObservableCollection<NameDescriptionDto> ItemClasses { get => _itemClasses; set => SetProperty(() => ItemClasses, ref _itemClasses, value); }

        /// <summary>
        /// Selected item classes
        /// </summary>
        public ObservableCollection<NameDescriptionDto> SelectedItemClasses => _selectedItemClasses;

        /// <summary>
        /// Dynamic dictionary sizes
        /// </summary>
        public ObservableCollection<DynamicDictionaryItemDto> DynamicDictionarySizes { get => _dynamicDictionarySizes; set => SetProperty(() => DynamicDictionarySizes, ref _dynamicDictionarySizes, value); }

        /// <summary>
        /// Selected dynamic dictionary sizes
        /// </summary>
        public ObservableCollection<DynamicDictionaryItemDto> SelectedDynamicDictionarySizes { get => _selectedDynamicDictionarySizes; set => SetProperty(() => SelectedDynamicDictionarySizes, ref _selectedDynamicDictionarySizes, value); }

        /// <summary>
        /// Dynamic dictionary colors
        /// </summary>
        public ObservableCollection<DynamicDictionaryItemDto> DynamicDictionaryColors { get => _dynamicDictionaryColors; set => SetProperty(() => DynamicDictionaryColors, ref _dynamicDictionaryColors, value); }

        /// <summary>
        /// Selected dynamic dictionary colors
        /// </summary>
        public ObservableCollection<DynamicDictionaryItemDto> SelectedDynamicDictionaryColors { get => _selectedDynamicDictionaryColors; set => SetProperty(() => SelectedDynamicDictionaryColors, ref _selectedDynamicDictionaryColors, value); }

        /// <summary>
        /// Dynamic dictionaries
        /// </summary>
        public ObservableCollection<DynamicDictionaryItemDto> DynamicDictionaries { get => _dynamicDictionaries; set => SetProperty(() => DynamicDictionaries, ref _dynamicDictionaries, value); }

        /// <summary>
        /// Selected dynamic dictionaries
        /// </summary>
        public ObservableCollection<DynamicDictionaryItemDto> SelectedDynamicDictionaries { get => _selectedDynamicDictionaries; set => SetProperty(() => SelectedDynamicDictionaries, ref _selectedDynamicDictionaries, value); }

        public string DynamicDictionaryNameFilterText { get; set; }

        public string DynamicDictionaryNameFilterName { get; set; }

        /// <summary>
        /// A null, empty or whitespace-only name hides the dynamic dictionary filter. Only a name
        /// with visible characters shows it.
        /// </summary>
        public bool ShowDynamicDictionaryFilter => !string.IsNullOrWhiteSpace(DynamicDictionaryNameFilterName);

        public string DynamicDictionaryName { get; set; }

        public bool ShowDynamicDictionary { get; set; }

        public string SizeName { get; set; }

        public string SizeNameFilterText { get; set; }

        public bool ShowSize { get; set; }

        public string ColorName { get; set; }

        public string ColorNameFilterText { get; set; }

        public bool ShowColor { get; set; }

        /// <summary>
        /// Sell item as a parent
        /// </summary>
        public bool SellItemParent { get; set; }

        protected bool ExcludeSalesTypeInAllocationStores { get; set; }

        /// <summary>
        /// Item name
        /// </summary>
        public string Name { get => _name; set => SetProperty(() => Name, ref _name, value); }

        /// <summary>
        /// Item manufacturing number
        /// </summary>
        public string ManufacturingNumber { get => _manufacturingNumber; set => SetProperty(() => ManufacturingNumber, ref _manufacturingNumber, value); }

        /// <summary>
        /// Safety stock quantity
        /// </summary>
        public decimal? SafetyStockQty { get => _safetyStockQty; set => SetProperty(() => SafetyStockQty, ref _safetyStockQty, value); }

        /// <summary>
        /// Under safety stock
        /// </summary>
        public bool UnderSafetyStock { get => _underSafetyStock; set => SetProperty(() => UnderSafetyStock, ref _underSafetyStock, value); }

        /// <summary>
        /// Item barcode
        /// </summary>
        public string Barcode { get => _barcode; set => SetProperty(() => Barcode, ref _barcode, value); }

        /// <summary>
        /// Item description
        /// </summary>
        public string Description { get => _description; set => SetProperty(() => Description, ref _description, value); }

        /// <summary>
        /// Date created range
        /// </summary>
        public DateRange DateRange { get => _dateRange; set => SetProperty(() => DateRange, ref _dateRange, value); }

        /// <summary>
        ///Item date created
        /// </summary>
        public DateRange DateCreatedRange { get => _dateCreatedRange; set => SetProperty(() => DateCreatedRange, ref _dateCreatedRange, value); }

        /// <summary>
        /// Item last Received date
        /// </summary>
        public DateRange LastReceivedOnDateRange { get => _lastReceivedOnDateRange; set => SetProperty(() => LastReceivedOnDateRange, ref _lastReceivedOnDateRange, value); }

        /// <summary>
        /// Date range
        /// </summary>
        public DateRange SaleOrderDateRange { get => _saleOrderDateRange; set => SetProperty(() => SaleOrderDateRange, ref _saleOrderDateRange, value); }

        /// <summary>
        /// Requested ship date range
        /// </summary>
        public DateRange RequestedShipDateRange { get => _requestedShipDateRange; set => SetProperty(() => RequestedShipDateRange, ref _requestedShipDateRange, value); }

        /// <summary>
        /// Include orders with no requested ship date
        /// </summary>
        public bool IncludeOrdersWithNoRequestedShipDate { get => _includeOrdersWithNoRequestedShipDate; set => SetProperty(() => IncludeOrdersWithNoRequestedShipDate, ref _includeOrdersWithNoRequestedShipDate, value); }

        /// <summary>
        /// Selected item type filter
        /// </summary>
        public ItemType? SelectedType => _selectedType;

        /// <summary>
        /// Show add button
        /// </summary>
        public bool ShowAddButton { get => _showAddButton; set => SetProperty(() => ShowAddButton, ref _showAddButton, value); }

        /// <summary>
        /// Show save to excel with images button
        /// </summary>
        public bool ShowSaveToExcelWithImagesButton { get => _showSaveToExcelWithImagesButton; set => SetProperty(() => ShowSaveToExcelWithImagesButton, ref _showSaveToExcelWithImagesButton, value); }

        /// <summary>
        /// Show push to other systems button
        /// </summary>
        public bool ShowPushToOtherSystemsButton { get => _showPushToOtherSystemsButton; set => SetProperty(() => ShowPushToOtherSystemsButton, ref _showPushToOtherSystemsButton, value); }

        /// <summary>
        /// Show web portal settings button
        /// </summary>
        public bool ShowWebPortalButton
        {
            get
            {
                // The web portal button shows for inventory or assembly, non-inventory, group and
                // ALL types, and is hidden for every other type. When SelectedType is null, the
                // equality checks are false, so visibility then depends only on
                // IsInventoryOrAssembly. For example, ItemType.Group shows the button, while a
                // service type hides it.
                return SelectedType.IsInventoryOrAssembly() || SelectedType == ItemType.NonInventoryItem || SelectedType == ItemType.Group || SelectedType == ItemType.All;
            }
        }

        /// <summary>
        /// Allows to see the Overview of the items
        /// or do inventory adjustments
        /// </summary>
        public bool ShowItemOverviewAndInventoryAdjustmnet
        {
            get
            {
                // Narrower than the web portal rule. Overview and inventory adjustment are offered
                // only for inventory or assembly items and for the ALL view; non-inventory and
                // group items do not get them.
                return SelectedType.IsInventoryOrAssembly() || SelectedType == ItemType.All;
            }
        }

        /// <summary>
        /// Can show selected items panel
        /// </summary>
        public bool CanShowSelectedItemsPanel { get => _canShowSelectedItemsPanel; set => SetProperty(() => CanShowSelectedItemsPanel, ref _canShowSelectedItemsPanel, value); }

        /// <summary>
        /// Selected items
        /// </summary>
        public ObservableCollection<ItemListModel> SelectedItems { get => _selectedItems; set => SetProperty(() => SelectedItems, ref _selectedItems, value); }

        /// <summary>
        /// Departments for filter
        /// </summary>
        public ObservableRangeCollection<NameDto> DepartmentsFilter { get => _departmentsFilter; set => SetProperty(() => DepartmentsFilter, ref _departmentsFilter, value); }

        /// <summary>
        /// Department selected from filter
        /// </summary>
        public NameDto SelectedDepartmentFilter { get => _selectedDepartmentFilter; set => SetProperty(() => SelectedDepartmentFilter, ref _selectedDepartmentFilter, value); }

        /// <summary>
        /// Customer types
        /// </summary>
        public ObservableRangeCollection<CustomerTypeDto> CustomerTypes { get => _customerTypes; set => SetProperty(() => CustomerTypes, ref _customerTypes, value); }

        /// <summary>
        /// Selected customer type
        /// </summary>
        public CustomerTypeDto CustomerType { get => _customerType; set => SetProperty(() => CustomerType, ref _customerType, value); }

        /// <summary>
        /// E-commerce channels
        /// </summary>
        public ObservableRangeCollection<ECommerceChannelListItemDto> ECommerceChannels { get => _eCommerceChannels; set => SetProperty(() => ECommerceChannels, ref _eCommerceChannels, value); }

        /// <summary>
        /// Selected e-commerce channel
        /// </summary>
        public ECommerceChannelListItemDto ECommerceChannel { get => _eCommerceChannel; set => SetProperty(() => ECommerceChannel, ref _eCommerceChannel, value); }


        /// <summary>
        /// Active state options
        /// </summary>
        public List<KeyValuePair<string, object>> ActiveStates { get; set; }

        /// <summary>
        /// Selected active state
        /// </summary>
        public KeyValuePair<string, object> SelectedActiveState { get => _selectedActiveState; set => SetProperty(() => SelectedActiveState, ref _selectedActiveState, value); }


        /// <summary>
        /// Sales price from
        /// </summary>
        public decimal? SalePriceFrom { get => _salePriceFrom; set => SetProperty(() => SalePriceFrom, ref _salePriceFrom, value); }

        /// <summary>
        /// Sales price to
        /// </summary>
        public decimal? SalePriceTo { get => _salePriceTo; set => SetProperty(() => SalePriceTo, ref _salePriceTo, value); }

        /// <summary>
        /// In-stock from
        /// </summary>
        public decimal? InStockFrom { get => _inStockFrom; set => SetProperty(() => InStockFrom, ref _inStockFrom, value); }

        /// <summary>
        /// In-Stock to
        /// </summary>
        public decimal? InStockTo { get => _inStockTo; set => SetProperty(() => InStockTo, ref _inStockTo, value); }

        /// <summary>
        /// Only in stock
        /// </summary>
        public bool OnlyInStock { get => _onlyInStock; set => SetProperty(() => OnlyInStock, ref _onlyInStock, value); }

        /// <summary>
        /// Can filter by warehouses
        /// </summary>
        public bool CanShowWarehouses { get => _canShowWarehouses; set => SetProperty(() => CanShowWarehouses, ref _canShowWarehouses, value); }

        /// <summary>
        ///  Can filter by channels
        /// </summary>
        public bool CanShowChannels { get => _canShowChannels; set => SetProperty(() => CanShowChannels, ref _canShowChannels, value); }

        /// <summary>
        /// Include all brands
        /// </summary>
        public bool IncludeAllBrands { get => _includeAllBrands; set => SetProperty(() => IncludeAllBrands, ref _includeAllBrands, value); }

        /// <summary>
        /// Items with no brands
        /// </summary>
        public bool WithNoBrands => _withNoBrands;

        /// <summary>
        /// Include all categories
        /// </summary>
        public bool IncludeAllCategories { get => _includeAllCategories; set => SetProperty(() => IncludeAllCategories, ref _includeAllCategories, value); }

        /// <summary>
        /// Items with no categories
        /// </summary>
        public bool WithNoCategories => _withNoCategories;

        /// <summary>
        /// Items with no department
        /// </summary>
        public bool WithNoDepartment => _withNoDepartment;

        /// <summary>
        /// Filter brands by selected departments
        /// </summary>
        public bool FilterBrandByDepartment => _filterBrandByDepartment;

        /// <summary>
        /// Filter categories by selected departments
        /// </summary>
        public bool FilterCategoryByDepartment => _filterCategoryByDepartment;

        /// <summary>
        /// Filter categories by selected brands
        /// </summary>
        public bool FilterCategoryByBrand => _filterCategoryByBrand;

        public bool IsVisibleLoaderAnimation => _isVisibleLoaderAnimation;
        /// <summary>
        /// The text shown when a search returns no rows.
        /// </summary>
        public override string NoItemsMessage => OMS.Resources.Dictionary.l_itemsNotFound;

        /// <summary>
        /// If enabled, the barcode will be sku
        /// </summary>
        public bool UseSKUForItems { get => _useSkuForItems; set => SetProperty(() => UseSKUForItems, ref _useSkuForItems, value); }

        /// <summary>
        /// A plain settable flag; nothing in this class sets it.
        /// </summary>
        public bool SupportNegativeInventory { get; set; }

        /// <summary>
        /// Total qty, total in stock, sold qty, total to allocate,  total available qty, total on order, total on back order for the list of inventory items
        /// </summary>
        public ItemListTotalDto Totals { get => _totals; set => SetProperty(() => Totals, ref _totals, value); }

        /// <summary>
        /// Hide action bar
        /// </summary>
        public bool HideActionsBar { get => _hideActionsBar; set => SetProperty(() => HideActionsBar, ref _hideActionsBar, value); }

        /// <summary>
        /// List of supported item types if this list is open from a panel that come from other views in the app
        /// </summary>
        public IList<ItemType> SupportedItemTypes { get; set; }


        /// <summary>
        /// Hides inventory items if true
        /// </summary>
        public bool HideInventoryItems { get => _hideInventoryItems; set => SetProperty(() => HideInventoryItems, ref _hideInventoryItems, value); }

        /// <summary>
        /// Hides non-inventory items if true
        /// </summary>
        public bool HideNonInventoryItems { get => _hideNonInventoryItems; set => SetProperty(() => HideNonInventoryItems, ref _hideNonInventoryItems, value); }

        /// <summary>
        /// Hides service items if true
        /// </summary>
        public bool HideServiceItems { get => _hideServiceItems; set => SetProperty(() => HideServiceItems, ref _hideServiceItems, value); }

        /// <summary>
        /// Hides group items if true
        /// </summary>
        public bool HideGroupItems { get => _hideGroupItems; set => SetProperty(() => HideGroupItems, ref _hideGroupItems, value); }

        /// <summary>
        /// Hides assembly items if true
        /// </summary>
        public bool HideAssemblyItems { get => _hideAssemblyItems; set => SetProperty(() => HideAssemblyItems, ref _hideAssemblyItems, value); }

        /// <summary>
        /// Hides other charge items if true
        /// </summary>
        public bool HideOtherChargeItems { get => _hideOtherChargeItems; set => SetProperty(() => HideOtherChargeItems, ref _hideOtherChargeItems, value); }

        /// <summary>
        /// Hides payment items if true
        /// </summary>
        public bool HidePaymentItems { get => _hidePaymentItems; set => SetProperty(() => HidePaymentItems, ref _hidePaymentItems, value); }

        /// <summary>
        /// Hides discount items if true
        /// </summary>
        public bool HideDiscountItems { get => _hideDiscountItems; set => SetProperty(() => HideDiscountItems, ref _hideDiscountItems, value); }

        /// <summary>
        /// Hides sales tax items if true
        /// </summary>
        public bool HideSalesTaxItems { get => _hideSalesTaxItems; set => SetProperty(() => HideSalesTaxItems, ref _hideSalesTaxItems, value); }


        /// <summary>
        /// Custom order data
        /// </summary>
        public CustomOrderDataModel CustomOrderData { get => _customOrderData; set => SetProperty(() => CustomOrderData, ref _customOrderData, value); }

        /// <summary>
        /// External modules
        /// </summary>
        public ModulesViewModel ModulesViewModel { get; }

        public UnitOfMeasureDto CompanySettingsWeightUom { get => _companySettingsWeightUom; set => SetProperty(() => CompanySettingsWeightUom, ref _companySettingsWeightUom, value); }

        public bool CompanySettingsUsePackaging { get => _companySettingsUsePackaging; set => SetProperty(() => CompanySettingsUsePackaging, ref _companySettingsUsePackaging, value); }

        /// <summary>
        /// Overrides the base list's take count with 200.
        /// </summary>
        protected override long Take => 200;


        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Initialises the list in a fixed order. Loading is enabled first, then a new filter is
        /// built and given its starting values. The column picker is set up next, and only then is
        /// the first page loaded. AfterInitAction runs last, after the load has finished. The
        /// method always returns true; a failure in any awaited step comes out as an exception, not
        /// as false.
        /// </summary>
        private async Task<bool> InitBaseInternal()
        {
            // Set before LoadInternal is awaited below, so the first load is allowed to run.
            CanLoad = true;

            // Replaces any earlier filter with a new ItemFilter each time initialisation runs, so
            // old filter values are dropped. Activator.CreateInstance needs ItemFilter to keep a
            // public parameterless constructor; without one it throws MissingMethodException at
            // this point.
            Filter = (ItemFilter)Activator.CreateInstance(typeof(ItemFilter));

            // Must come after the filter is created, because it works on the new Filter instance.
            // Running it earlier would set up an object that is replaced on the line above.
            InitFilterParams();

            // Awaited before the first load so the columns are set up before rows arrive.
            await InitColumnPicker();

            // Runs only after CanLoad is set to true and the filter is ready, so the first request
            // uses the starting filter values.
            await LoadInternal();

            // Runs after the awaited load, so it sees the rows from the first page.
            AfterInitAction();

            return true;
        }

        #endregion  Private Methods
    }
}
