/*
 * Drives a list screen for transfer orders and transfer requests, where the -1 status switches
 * between the two views and changes the columns, commands and edit behavior. InitializeInternal
 * registers for reload messages, initializes the side panels, applies company settings and
 * role-based defaults, and loads the lookup lists. ApplySearchParams copies every filter input
 * into the shared Filter, which GetFilter, RefreshCounters and ExportToExcel read. After each
 * load, stock for the new rows is fetched in one batched call. Commands create transfers,
 * receipts, merges, bulk closes and purchase requests, handing ids to other screens through
 * ViewParams or to the actions manager panel, whose Saved event reloads the list.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.ActionsManager.TransferOrder;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.User;
using OMS.Helpers.Report;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Transfer;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.TransferOrder.List;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Remote.Services.User;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.Item;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Orders;
using OMS.ViewModels.Orders.ViewItemsPanel;
using OMS.ViewModels.Orders.ViewItemsPanel.Models;
using OMS.ViewModels.TransferOrder.DetailedPanels;
using OMS.ViewModels.TransferOrder.Edit.ActionsManager;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using System.Windows;
using ModelMapper = OMS.Domain.Models.TransferOrder.ModelMapper;

namespace OMS.ViewModels.TransferOrder.List;
using Dictionary = OMS.Resources.Dictionary;

public partial class TransferOrderListViewModel : ListViewModel<TransferOrderListDto, TransferFilter, TransferOrderListItemViewModel>
{
    /// <summary>
    /// Main transfer order service: loads counters, creates orders from requests or Excel rows,
    /// merges drafts, builds receipts for selected orders and generates the export stream.
    /// </summary>
    private readonly TransferOrderService _service;

    /// <summary>
    /// Serves both store lookups and, for the default-store role, fetches the current user's
    /// default target store.
    /// </summary>
    private readonly WarehouseService _warehouseService;

    /// <summary>
    /// Opens the edit, receive-by-pallet and item transaction screens; callers put what those
    /// screens need into ViewParams just before each call.
    /// </summary>
    private readonly NavigationExplorer _navigationExplorer;

    /// <summary>
    /// Shows errors, warnings and questions; several actions branch on the MessageBoxResult it
    /// returns.
    /// </summary>
    private readonly MessageDialog _messageDialog;
        
    /// <summary>
    /// Opens the uploaded workbook as a stream, and saves and opens the exported one.
    /// </summary>
    private readonly IExcelHelper _excelHelper;
    /// <summary>
    /// Opens a linked sale order, work order or other transaction by its business object type and
    /// id.
    /// </summary>
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;

    /// <summary>
    /// Supplies the current user, whose roles decide the default filters and the user search scope,
    /// and whose id is passed to receipt creation.
    /// </summary>
    private readonly SecurityManager _securityManager;

    /// <summary>
    /// Loads the default user for the locked-user role and serves the paged user lookup.
    /// </summary>
    private readonly UserService _userService;
    /// <summary>
    /// These four services fill the brand, category, department and item class choices, each loaded
    /// once during initialization.
    /// </summary>
    private readonly BrandService _brandService;
    private readonly CategoryService _categoryService;
    private readonly DepartmentService _departmentService;
    private readonly ItemClassService _itemClassService;
    /// <summary>
    /// Called only by the two receipt paths that run with no row selected.
    /// </summary>
    private readonly ItemReceiptService _itemReceiptService;
    /// <summary>
    /// Serves the paged pallet lookup.
    /// </summary>
    private readonly PalletService _palletService;
    /// <summary>
    /// Read once in InitializeInternal for the store dropdown and combine prompt settings.
    /// </summary>
    private readonly CompanySettingsProvider _companySettingsProvider;
    /// <summary>
    /// Serves the paged customer lookup.
    /// </summary>
    private readonly CustomerService _customerService;
    private readonly TransferOrderPrintService _transferOrderPrintService;
    /// <summary>
    /// Shows the receipt breakdown choice dialog for In Transit orders.
    /// </summary>
    private readonly DialogHelper _dialogHelper;

    /// <summary>
    /// Returns available stock quantities per item and store for the stock columns.
    /// </summary>
    private readonly ItemService _itemService;
    
    private readonly PurchaseOrderRequestService _purchaseOrderRequestService;
    
    /// <summary>
    /// Creates purchase order requests from selected transfer request rows.
    /// </summary>
    private readonly TransferRequestService _transferRequestService;

    /// <summary>
    /// Stores the injected services and panels and links the item search back to this view model;
    /// nothing is fetched here, as the lookups load in InitializeInternal.
    /// </summary>
    public TransferOrderListViewModel(ViewParams viewParams,
        TransferOrderService service, 
        WarehouseService warehouseService,
        NavigationManager navigationManager, 
        Messenger messenger, 
        NavigationExplorer navigationExplorer, 
        MessageDialog messageDialog,
        IExcelHelper excelHelper,
        SearchItemViewModel searchItemViewModel,
        ITransactionNavigationHelper transactionNavigationHelper, TransferOrderQuickViewPanelViewModel transferOrderQuickViewPanelViewModel, OrderListViewItemsPanelViewModel orderListViewItemsPanelViewModel, ColumnSelectorViewModel columnSelector, 
        SecurityManager securityManager, 
        UserService userService, 
        BrandService brandService, 
        CategoryService categoryService, 
        DepartmentService departmentService, 
        ItemClassService itemClassService, TransferOrderActionsManagerPanelViewModel transferOrderActionsManagerPanelViewModel,
        ItemReceiptService itemReceiptService,
        PalletService palletService,
        ItemQuickViewDetailedPanelViewModel itemQuickViewDetailedPanelViewModel,
        CustomerQuickViewDetailedPanelViewModel customerQuickViewDetailedPanelViewModel,
        ItemVendorPriceHistoryDetailedViewModel itemVendorPriceHistoryDetailedViewModel,
        CompanySettingsProvider companySettingsProvider, CustomerService customerService, TransferOrderPrintService transferOrderPrintService, DialogHelper dialogHelper, ItemService itemService, PurchaseOrderRequestService purchaseOrderRequestService, TransferRequestService transferRequestService)
        : base(viewParams, service, navigationManager, messenger)
    {
        _service = service;
        _warehouseService = warehouseService;
        _navigationExplorer = navigationExplorer;
        _messageDialog = messageDialog;
        _excelHelper = excelHelper;
        _transactionNavigationHelper = transactionNavigationHelper;
        OrderListViewItemsPanelViewModel = orderListViewItemsPanelViewModel;
        SearchItemViewModel = searchItemViewModel;
        // The search box keeps this view model as its parent; DestroyInternal clears the link
        // again.
        SearchItemViewModel.ParentViewModel = this;
        // Refresh starts switched off, matching ForceRefresh being false; the ForceRefresh setter
        // keeps the two in step afterward.
        SearchItemViewModel.IsNotNeedRefresh = true;
        // Status -1 is a sentinel outside the named enum values; throughout this class it marks
        // the transfer-request view rather than a real transfer order status. Starting here means
        // a fresh list shows requests until SetStatus is called.
        _status = (TransferOrderStatus)(-1);
        TransferOrderQuickViewPanel = transferOrderQuickViewPanelViewModel;
        _securityManager = securityManager;
        _userService = userService;
        _brandService = brandService;
        _categoryService = categoryService;
        _departmentService = departmentService;
        _itemClassService = itemClassService;
        _itemReceiptService = itemReceiptService;
        _palletService = palletService;
        _companySettingsProvider = companySettingsProvider;
        _customerService = customerService;
        _transferOrderPrintService = transferOrderPrintService;
        _dialogHelper = dialogHelper;
        _itemService = itemService;
        _purchaseOrderRequestService = purchaseOrderRequestService;
        _transferRequestService = transferRequestService;
        // The column selector is filled later by InitColumnPicker.
        ColumnSelector = columnSelector;
        // The Saved event of this panel is hooked in AttachEvents, not here, and unhooked in
        // DestroyInternal.
        TransferOrderActionsManagerPanelViewModel = transferOrderActionsManagerPanelViewModel;
        ItemQuickViewDetailedPanel = itemQuickViewDetailedPanelViewModel;
        CustomerQuickViewDetailedPanel = customerQuickViewDetailedPanelViewModel;
        PriceHistoryDetailedPanel = itemVendorPriceHistoryDetailedViewModel;
    }

        #region Commands

        /// <summary>
        /// Creates a transfer from the selected requests when in the request view; otherwise it
        /// just opens the edit screen.
        /// </summary>
        public SimpleAsyncDelegateCommand CreateTransferCommand =>
            GetAsyncCommand(() => CreateTransferCommand, CreateTransferAsync);
        /// <summary>
        /// Imports an .xlsb workbook, creates a transfer from its rows and opens it.
        /// </summary>
        public SimpleAsyncDelegateCommand UploadFileCommand =>
            GetAsyncCommand(() => UploadFileCommand, UploadFileAsync);
        
        /// <summary>
        /// Shows the quick view for the row passed as the command parameter.
        /// </summary>
        public DelegateCommand ShowQuickViewCommand => GetCommand<TransferOrderListItemViewModel>(() => ShowQuickViewCommand, ShowQuickView);

        /// <summary>
        /// Shows the item quick view for an item id; a null id does nothing.
        /// </summary>
        public DelegateCommand OpenItemQuickViewCommand =>
            GetCommand<long?>(() => OpenItemQuickViewCommand, OpenItemQuickView);
        /// <summary>
        /// Enabled while any row is selected; CheckSelectAll raises the re-evaluation when
        /// selection changes.
        /// </summary>
        public DelegateCommand ViewItemsCommand => GetCommand(() => ViewItemsCommand, ViewItems, CanViewItems);

        /// <summary>
        /// Builds an item receipt from the selected orders, or from none, depending on selection
        /// and view mode.
        /// </summary>
        public SimpleAsyncDelegateCommand CreateReceiptCommand =>
            GetAsyncCommand(() => CreateReceiptCommand, CreateReceiptAsync);

        /// <summary>
        /// Hands the selected orders to the actions manager panel for closing; enabled only while a
        /// row is selected.
        /// </summary>
        public DelegateCommand BulkCloseTransferOrdersCommand => GetCommand(() => BulkCloseTransferOrdersCommand,
            BulkCloseTransferOrders, CanBulkCloseTransferOrders);
        
        /// <summary>
        /// Opens the receive-by-pallet dialog for the selected target store.
        /// </summary>
        public DelegateCommand ReceiveByPalletCommand => GetCommand(() => ReceiveByPalletCommand, ReceiveByPallet);

        /// <summary>
        /// Enabled only when a selected row is a request, that is, has the -1 status.
        /// </summary>
        public DelegateCommand DeleteTransferOrderRequestsCommand => GetCommand(() => DeleteTransferOrderRequestsCommand, DeleteTransferRequests,
            CanDeleteTransferRequests);
        
        /// <summary>
        /// Enabled only when a selected request row also has an item.
        /// </summary>
        public SimpleAsyncDelegateCommand CreatePoRequestsCommand
            => GetAsyncCommand(() => CreatePoRequestsCommand, CreatePoRequestsAsync, CanCreatePoRequests);
        
        /// <summary>
        /// Merges selected draft orders; all its checks run inside the method rather than in a
        /// can-execute test.
        /// </summary>
        public SimpleAsyncDelegateCommand MergeDraftTransferOrdersCommand => GetAsyncCommand(() => MergeDraftTransferOrdersCommand, MergeDraftTransferOrdersAsync);
        
        /// <summary>
        /// Paged lookup for the source store; the boolean result tells the lookup whether the page
        /// had rows.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchFromWarehousesByNameCommand =>
            GetAsyncCommand<SearchFilterModel>(() => SearchFromWarehousesByNameCommand, SearchFromWarehousesByName);
        
        /// <summary>
        /// Paged lookup for the target store, with the same paging rules as the source store
        /// lookup.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchToWarehousesByNameCommand =>
            GetAsyncCommand<SearchFilterModel>(() => SearchToWarehousesByNameCommand, SearchToWarehousesByName);

        /// <summary>
        /// Opens whatever transaction the clicked NameDto names by its BusinessObjectType.
        /// </summary>
        public DelegateCommand OpenTransactionCommand =>
            GetCommand<NameDto>(() => OpenTransactionCommand, OpenTransaction);
        /// <summary>
        /// Shows the customer quick view and hides the item quick view.
        /// </summary>
        public DelegateCommand ShowCustomerQuickViewCommand =>
            GetCommand<NameDto>(() => ShowCustomerQuickViewCommand, ShowCustomerQuickView);

        /// <summary>
        /// Paged user lookup, limited to the user's own store for one role.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchUsersByNameCommand =>
            GetAsyncCommand<SearchFilterModel>(() => SearchUsersByNameCommand, SearchUsersByName);
        
        /// <summary>
        /// Opens the item transaction dialog on the chosen tab for the selected row's item.
        /// </summary>
        public DelegateCommand ShowItemTransactionInfoDialogCommand =>
            GetCommand<ItemOverviewTabMenu>(() => ShowItemTransactionInfoDialogCommand,
                ShowItemTransactionInfoDialog);
        /// <summary>
        /// Shows vendor price history for the row's item and hides both quick views.
        /// </summary>
        public DelegateCommand ShowItemPriceHistoryCommand =>
            GetCommand<TransferOrderListItemViewModel>(() => ShowItemPriceHistoryCommand, ShowItemPriceHistory);
        
        /// <summary>
        /// The id is null for rows without a linked sale order, and then nothing opens.
        /// </summary>
        public DelegateCommand OpenSaleOrderCommand =>
            GetCommand<long?>(() => OpenSaleOrderCommand, id =>
            {
                if (id.HasValue)
                {
                    // The returned task is discarded so the command returns at once.
                    _ = _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, id);
                }
            });
        
        /// <summary>
        /// Same as the sale order command, but for a linked work order.
        /// </summary>
        public DelegateCommand OpenWorkOrderCommand =>
            GetCommand<long?>(() => OpenWorkOrderCommand, id =>
            {
                if (id.HasValue)
                {
                    _ = _transactionNavigationHelper.OpenTransaction(BusinessObjectType.WorkOrder, id);
                }
            });
        
        /// <summary>
        /// Paged pallet lookup for the pallet filter.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchPalletsCommand =>
            GetAsyncCommand<SearchFilterModel>(() => SearchPalletsCommand, SearchPallets);

        /// <summary>
        /// Paged customer lookup for the customer filter.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand =>
            GetAsyncCommand<SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByName);

        /// <summary>
        /// Exports the list as filtered to an .xlsb file and opens it.
        /// </summary>
        public SimpleAsyncDelegateCommand ExportToExcelCommand => GetAsyncCommand(() => ExportToExcelCommand, ExportToExcel);

        #endregion
        private bool _forceRefresh;
        /// <summary>
        /// A flag that also switches the item search's refresh on or off.
        /// </summary>
        public bool ForceRefresh
        {
            get => _forceRefresh;
            set
            {
                _forceRefresh = value;
                // The item search is told to refresh only while a forced refresh is on.
                SearchItemViewModel.IsNotNeedRefresh = !value;
            }
        }
        /// <summary>
        /// Set by a hosting view model; the getter returns null when no parent was set or the
        /// parent is no longer alive.
        /// </summary>
        public BaseViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            // A weak reference so that this child view model does not keep its parent alive.
            set => _parentViewModel = new WeakReferenceEx<BaseViewModel>(value);
        }


        private WeakReferenceEx<BaseViewModel> _parentViewModel;

        /// <summary>
        /// Same weak link pattern as ParentViewModel, for a linked documents host.
        /// </summary>
        public OrderLinkedDocumentsViewModel ParentOrderLinkedDocumentsModel
        {
            get => _parentOrderLinkedDocumentsModel?.Target;
            set => _parentOrderLinkedDocumentsModel = new WeakReferenceEx<OrderLinkedDocumentsViewModel>(value);
        }

        private WeakReferenceEx<OrderLinkedDocumentsViewModel> _parentOrderLinkedDocumentsModel;

        /// <summary>
        /// Set to null in DestroyInternal, so code that runs after destruction must check it.
        /// </summary>
        public OrderListViewItemsPanelViewModel OrderListViewItemsPanelViewModel { get; private set; }
        /// <summary>
        /// Also nulled in DestroyInternal; OnSelectedModelChanged checks for null before using it.
        /// </summary>
        public TransferOrderQuickViewPanelViewModel TransferOrderQuickViewPanel { get; set; }
        /// <summary>
        /// Only one of this panel and the customer panel is left visible by the show methods below.
        /// </summary>
        public ItemQuickViewDetailedPanelViewModel ItemQuickViewDetailedPanel { get; private set; }
        public CustomerQuickViewDetailedPanelViewModel CustomerQuickViewDetailedPanel { get; set; }
        /// <summary>
        /// Shown in tab mode by ShowItemPriceHistory, which hides both quick view panels.
        /// </summary>
        public ItemVendorPriceHistoryDetailedViewModel PriceHistoryDetailedPanel { get; private set; }
        /// <summary>
        /// Copied from company settings at initialization; gates the combine prompt in
        /// CreateTransferAsync.
        /// </summary>
        private bool _showTransferRequestCombinePopupForSameRequestItems;
        private bool _groupByItem;
        /// <summary>
        /// Backing store for the target store lookup results.
        /// </summary>
        private ObservableRangeCollection<NameDto> _toWarehouses;

        /// <summary>
        /// Its selected item becomes the only item id in the filter, taking precedence over
        /// ExternalItemIds.
        /// </summary>
        public SearchItemViewModel SearchItemViewModel
        {
            get => _searchItemViewModel;
            set
            {
                _searchItemViewModel = value;
                RaisePropertyChanged(() => SearchItemViewModel);
            }
        }
        private bool _onlyCheckStock;
        private TransferOrderListCounterDto _counter;

        /// <summary>
        /// Read-only to bindings; only CheckSelectAll and ClearFilter change its field, and each
        /// raises the change itself.
        /// </summary>
        public bool SelectAll => _selectAll;

        private NameDto _selectedWarehouse;
        /// <summary>
        /// Choices for the source store, replaced or extended page by page by
        /// SearchFromWarehousesByName.
        /// </summary>
        public ObservableRangeCollection<NameDto> Warehouses
        {
            get => _warehouses;
            set
            {
                _warehouses = value;
                RaisePropertyChanged(() => Warehouses);
            }
        }

        /// <summary>
        /// The user's source store choice; a non-null ExternalWarehouseFromId overrides it in the
        /// filter.
        /// </summary>
        public NameDto SelectedWarehouse
        {
            get => _selectedWarehouse;
            set
            {
                _selectedWarehouse = value;
                RaisePropertyChanged(() => SelectedWarehouse);
            }
        }

        /// <summary>
        /// Choices for the target store, replaced or extended page by page by
        /// SearchToWarehousesByName.
        /// </summary>
        public ObservableRangeCollection<NameDto> ToWarehouses
        {
            get => _toWarehouses;
            set
            {
                _toWarehouses = value;
                RaisePropertyChanged(() => ToWarehouses);
            }
        }

        /// <summary>
        /// The user's target store choice; also passed on by ReceiveByPallet and overridden in the
        /// filter by ExternalWarehouseToId.
        /// </summary>
        public NameDto SelectedToWarehouse
        {
            get => _selectedToWarehouse;
            set
            {
                _selectedToWarehouse = value;
                RaisePropertyChanged(() => SelectedToWarehouse);
            }
        }
        
        /// <summary>
        /// Null unless the user holds the default-store role; ClearFilter resets
        /// SelectedToWarehouse to this value.
        /// </summary>
        public NameDto DefaultToWarehouse { get; set; }

        private ObservableRangeCollection<NameDto> _warehouses;
        private bool _selectAll;
        private ObservableCollection<BrandDto> _brands;
        private ObservableCollection<NameDescriptionDto> _categories;
        private ObservableCollection<NameDto> _departments;
        private ObservableCollection<NameDescriptionDto> _itemClasses;
        private SearchItemViewModel _searchItemViewModel;
        private NameDto _selectedToWarehouse;

        /// <summary>
        /// A null range sends null for both request date ends, so no date limit applies.
        /// </summary>
        public DateRange DateRange
        {
            get => _dateRange;
            set
            {
                _dateRange = value;
                RaisePropertyChanged(() => DateRange);
            }
        }
        /// <summary>
        /// Sent as Filter.OnlyCheckStock; ClearFilter sets it back to false.
        /// </summary>
        public bool OnlyCheckStock
        {
            get => _onlyCheckStock;
            set
            {
                _onlyCheckStock = value;
                RaisePropertyChanged(() => OnlyCheckStock);
            }
        }
        private DateRange _dateRange;
        private string _orderNumber;
        private string _sourceOrderNumber;
        private string _referenceNumber;
        private string _description;
        private string _mpnNumber;
        private UserModel _selectedUser;
        /// <summary>
        /// Free text sent unchanged as the description filter.
        /// </summary>
        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                RaisePropertyChanged(() => Description);
            }
        }
        /// <summary>
        /// Sent unchanged as the MPN filter.
        /// </summary>
        public string MPNNumber
        {
            get => _mpnNumber;
            set
            {
                _mpnNumber = value;
                RaisePropertyChanged(() => MPNNumber);
            }
        }
        /// <summary>
        /// This and the two number filters below can be seeded from InputFilterParams in
        /// InitViewParamsInternal.
        /// </summary>
        public string ReferenceNumber
        {
            get => _referenceNumber;
            set
            {
                _referenceNumber = value;
                RaisePropertyChanged(() => ReferenceNumber);
            }
        }
        
        public string OrderNumber
        {
            get => _orderNumber;
            set
            {
                _orderNumber = value;
                RaisePropertyChanged(() => OrderNumber);
            }
        }
        
        public string SourceOrderNumber
        {
            get => _sourceOrderNumber;
            set
            {
                _sourceOrderNumber = value;
                RaisePropertyChanged(() => SourceOrderNumber);
            }
        }
        private ObservableRangeCollection<UserModel> _users;

        /// <summary>
        /// Choices for the user filter, filled by SearchUsersByName.
        /// </summary>
        public ObservableRangeCollection<UserModel> Users
        {
            get => _users;
            set
            {
                _users = value;
                RaisePropertyChanged(() => Users);
            }
        }
        /// <summary>
        /// Only its Id reaches the filter, so a null selection sends no user restriction.
        /// </summary>
        public UserModel SelectedUser
        {
            get => _selectedUser;
            set
            {
                _selectedUser = value;
                RaisePropertyChanged(() => SelectedUser);
            }
        }
        /// <summary>
        /// Null unless the user holds the default-user role; ClearFilter resets SelectedUser to
        /// this value.
        /// </summary>
        public UserModel DefaultUser { get; set; }


        /// <summary>
        /// Filled by RefreshCounters from the Filter as it stands.
        /// </summary>
        public TransferOrderListCounterDto Counter
        {
            get => _counter;
            set
            {
                _counter = value;
                RaisePropertyChanged(() => Counter);
            }
        }
        /// <summary>
        /// Read from the LinkedOrderId view parameter and written into Filter.BaseSaleOrderId by
        /// both filter methods.
        /// </summary>
        public long? LinkedSaleOrderId { get; set; }

        /// <summary>
        /// Sent as Filter.GroupByItem; changing it does not start a search by itself.
        /// </summary>
        public bool GroupByItem
        {
            get => _groupByItem;
            set
            {
                _groupByItem = value;
                RaisePropertyChanged(() => GroupByItem);
            }
        }

        private TransferOrderStatus _status;
        /// <summary>
        /// Setting Status through the property also starts a search without awaiting it, while
        /// SetStatus alone changes it without searching.
        /// </summary>
        public TransferOrderStatus Status { get => _status; set { SetStatus(value); Search().Forget(); } }

        private ObservableCollection<BrandDto> _selectedBrands;
        private ObservableCollection<NameDescriptionDto> _selectedCategories;
        private ObservableCollection<NameDto> _selectedDepartments;
        private ObservableCollection<NameDescriptionDto> _selectedItemClasses;
        private PalletListDto _selectedPallet;
        private ObservableRangeCollection<PalletListDto> _pallets;
        private CustomerShortDto _selectedCustomer;
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private bool _onlyWithCustomer;
        private bool _onlyWithoutCustomer;
        private bool _sourceIsNotDraft;
        private SaleOrderStatus? _selectedSaleOrderStatus;
        private ObservableRangeCollection<SaleOrderStatus?> _saleOrderStatuses;

        /// <summary>
        /// Brand choices loaded once in InitializeInternal.
        /// </summary>
        public ObservableCollection<BrandDto> Brands
        {
            get => _brands;
            set
            {
                _brands = value;
                RaisePropertyChanged(() => Brands);
            }
        }

        /// <summary>
        /// Category choices loaded once in InitializeInternal.
        /// </summary>
        public ObservableCollection<NameDescriptionDto> Categories
        {
            get => _categories;
            set
            {
                _categories = value;
                RaisePropertyChanged(() => Categories);
            }
        }

        /// <summary>
        /// Department choices loaded once in InitializeInternal.
        /// </summary>
        public ObservableCollection<NameDto> Departments
        {
            get => _departments;
            set
            {
                _departments = value;
                RaisePropertyChanged(() => Departments);
            }
        }

        /// <summary>
        /// Item class choices loaded once in InitializeInternal.
        /// </summary>
        public ObservableCollection<NameDescriptionDto> ItemClasses
        {
            get => _itemClasses;
            set
            {
                _itemClasses = value;
                RaisePropertyChanged(() => ItemClasses);
            }
        }

        /// <summary>
        /// Entries without an Id are dropped when the filter is built; a null collection leaves
        /// BrandIds null instead of empty.
        /// </summary>
        public ObservableCollection<BrandDto> SelectedBrands
        {
            get => _selectedBrands;
            set
            {
                _selectedBrands = value;
                RaisePropertyChanged(() => SelectedBrands);
            }
        }

        /// <summary>
        /// Converted to CategoryIds the same way as brands.
        /// </summary>
        public ObservableCollection<NameDescriptionDto> SelectedCategories
        {
            get => _selectedCategories;
            set
            {
                _selectedCategories = value;
                RaisePropertyChanged(() => SelectedCategories);
            }
        }

        /// <summary>
        /// Converted to DepartmentIds the same way as brands.
        /// </summary>
        public ObservableCollection<NameDto> SelectedDepartments
        {
            get => _selectedDepartments;
            set
            {
                _selectedDepartments = value;
                RaisePropertyChanged(() => SelectedDepartments);
            }
        }

        /// <summary>
        /// Converted to ItemClassIds the same way as brands.
        /// </summary>
        public ObservableCollection<NameDescriptionDto> SelectedItemClasses
        {
            get => _selectedItemClasses;
            set
            {
                _selectedItemClasses = value;
                RaisePropertyChanged(() => SelectedItemClasses);
            }
        }

        /// <summary>
        /// Only a pallet with an Id becomes a one-element PalletIds list.
        /// </summary>
        public PalletListDto SelectedPallet
        {
            get => _selectedPallet;
            set
            {
                _selectedPallet = value;
                RaisePropertyChanged(() => SelectedPallet);
            }
        }

        /// <summary>
        /// Choices for the pallet filter, filled by SearchPallets.
        /// </summary>
        public ObservableRangeCollection<PalletListDto> Pallets
        {
            get => _pallets;
            set
            {
                _pallets = value;
                RaisePropertyChanged(() => Pallets);
            }
        }

        /// <summary>
        /// Only its Id reaches Filter.CustomerId.
        /// </summary>
        public CustomerShortDto SelectedCustomer
        {
            get => _selectedCustomer;
            set
            {
                _selectedCustomer = value;
                RaisePropertyChanged(() => SelectedCustomer);
            }
        }

        /// <summary>
        /// Choices for the customer filter, filled by SearchCustomersByName.
        /// </summary>
        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get => _customers;
            set
            {
                _customers = value;
                RaisePropertyChanged(() => Customers);
            }
        }

        /// <summary>
        /// Sent as WithCustomerOnly; it and OnlyWithoutCustomer are separate flags, both reset to
        /// false by ClearFilter.
        /// </summary>
        public bool OnlyWithCustomer
        {
            get => _onlyWithCustomer;
            set
            {
                _onlyWithCustomer = value;
                RaisePropertyChanged(() => OnlyWithCustomer);
            }
        }

        public bool OnlyWithoutCustomer
        {
            get => _onlyWithoutCustomer;
            set
            {
                _onlyWithoutCustomer = value;
                RaisePropertyChanged(() => OnlyWithoutCustomer);
            }
        }

        /// <summary>
        /// Sent as Filter.SourceIsNotDraft.
        /// </summary>
        public bool SourceIsNotDraft
        {
            get => _sourceIsNotDraft;
            set
            {
                _sourceIsNotDraft = value;
                RaisePropertyChanged(() => SourceIsNotDraft);
            }
        }

        /// <summary>
        /// Filled once with five sale order statuses in InitializeInternal.
        /// </summary>
        public ObservableRangeCollection<SaleOrderStatus?> SaleOrderStatuses
        {
            get => _saleOrderStatuses;
            set
            {
                _saleOrderStatuses = value;
                RaisePropertyChanged(() => SaleOrderStatuses);
            }
        }

        /// <summary>
        /// Sent unchanged as Filter.SaleOrderStatus; null is passed as null.
        /// </summary>
        public SaleOrderStatus? SelectedSaleOrderStatus
        {
            get => _selectedSaleOrderStatus;
            set
            {
                _selectedSaleOrderStatus = value;
                RaisePropertyChanged(() => SelectedSaleOrderStatus);
            }
        }

        /// <summary>
        /// Set by a hosting screen; when non-null it replaces SelectedWarehouse in the filter, and
        /// ClearFilter leaves it as is.
        /// </summary>
        public long? ExternalWarehouseFromId { get; set; }

        /// <summary>
        /// The target store counterpart of ExternalWarehouseFromId, also left untouched by
        /// ClearFilter.
        /// </summary>
        public long? ExternalWarehouseToId { get; set; }
        
        /// <summary>
        /// Passed straight to Filter.ExcludeIds and not reset by ClearFilter.
        /// </summary>
        public IList<long> ExcludeIds { get; set; }

        /// <summary>
        /// Used as the item filter only when no item is picked in the search box and the list is
        /// not empty; ClearFilter sets it to null.
        /// </summary>
        public IList<long> ExternalItemIds { get; set; }

        public TransferOrderActionsManagerPanelViewModel TransferOrderActionsManagerPanelViewModel { get; set; }

        /// <summary>
        /// The inverse of a company setting, passed as an argument to both warehouse searches.
        /// </summary>
        protected bool ExcludeSalesTypeInAllocationStores { get; set; }

        /// <summary>
        /// Call after any row's Selected changes so SelectAll and every can-execute check stay
        /// current.
        /// </summary>
        public void CheckSelectAll()
        {
            // An empty Items list yields true, because All over no elements holds.
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);

            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Changes the status and raises the change without searching; the Status setter calls this
        /// and then searches.
        /// </summary>
        public void SetStatus(TransferOrderStatus status)
        {
            _status = status;
            RaisePropertyChanged(() => Status);
        }
        
        /// <summary>
        /// Creates Filter on first use and then refreshes it from the current inputs, so every
        /// caller gets the same instance reflecting the fields at call time.
        /// </summary>
        public TransferFilter GetFilter()
        {
            if (Filter is null)
            {
                Filter = new TransferFilter();
            }
            ApplySearchParams();

            return Filter;
        }

        #region Overrides
        /// <summary>
        /// Registers the reload message, initializes the side panels, reads company settings and
        /// role defaults, then loads the lookup lists; all of this is finished before the base
        /// initialization runs last.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            // The list reloads whenever the transfer order editor announces a saved order.
            Messenger.Register<long>(EventMessageTypes.LoadTransferOrders, AddedNewModel, this);

            // Each panel is awaited in turn, so they initialize one after another.
            await OrderListViewItemsPanelViewModel.Initialize();
            await TransferOrderQuickViewPanel.Initialize();
            await TransferOrderActionsManagerPanelViewModel.Initialize();

            await ItemQuickViewDetailedPanel.Initialize();
            await CustomerQuickViewDetailedPanel.Initialize();
            await PriceHistoryDetailedPanel.Initialize();

            var companySettings = await _companySettingsProvider.Get();

            // The stored flag is the inverse of the company setting, and it feeds both store
            // lookups.
            ExcludeSalesTypeInAllocationStores = !companySettings.ShowSalesTypeStoreInAllocationStoreDropdown;
            // Cached once here; CreateTransferAsync reads this copy rather than the settings
            // provider.
            _showTransferRequestCombinePopupForSameRequestItems = companySettings.ShowTransferRequestCombinePopupForSameRequestItems;
            
            // Subscribed here and unsubscribed in DestroyInternal.
            OrderListViewItemsPanelViewModel.Saved += OrderListViewItemsPanelViewModel_Saved;

            
            // This role pins the target-store filter to the user's default store; ClearFilter
            // restores this default instead of clearing it.
            if (_securityManager.CurrentUser.Roles.Contains(UserRoles.LockItemOnlyOnDefaultStore))
            {
                // Fetched for the current user from the warehouse service and applied at once as
                // the target store filter.
                DefaultToWarehouse = await _warehouseService.GetDefaultByUser();
                SelectedToWarehouse = DefaultToWarehouse;
            }

            // The backing field is set directly and change is raised by hand. ClearFilter resets
            // the user filter to this default.
            if (_securityManager.CurrentUser.Roles.Contains(UserRoles.LockFilterUserOnlyOnDefaultUser))
            {
                // Loads the full user model for the current user's id.
                DefaultUser = await _userService.Get(_securityManager?.CurrentUser?.Id);
                _selectedUser = DefaultUser;
                RaisePropertyChanged(() => SelectedUser);
            }
            // Take int.MaxValue loads every department in one request.
            var departments = await _departmentService.Search(new SearchFilterModel
            {
                Skip = 0,
                Take = int.MaxValue
            });
            // Wrapped in an observable collection so the view can bind to it.
            Departments = new ObservableCollection<NameDto>(departments);

            var itemClasses = await _itemClassService.GetAll();
            ItemClasses = new ObservableCollection<NameDescriptionDto>(itemClasses);

            var brands = await _brandService.GetAll();
            Brands = new ObservableCollection<BrandDto>(brands);

            var categories = await _categoryService.GetAll();
            Categories = new ObservableCollection<NameDescriptionDto>(categories);
            
            // Only these five statuses are offered in the sale order status filter.
            SaleOrderStatuses = new ObservableRangeCollection<SaleOrderStatus?>()
            {
                SaleOrderStatus.ReadyForFilling,
                SaleOrderStatus.PartiallyFilled,
                SaleOrderStatus.Filled,
                SaleOrderStatus.Closed,
                SaleOrderStatus.Canceled
            };
            
            // Runs the base initialization after every lookup and default above is in place.
            return await base.InitializeInternal();
        }


        /// <summary>
        /// Reads optional values passed in when the view was opened, after the base has read its
        /// own.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();

            if (ViewParams.HasValue<long?>("LinkedOrderId"))
            {
                // Stored for the filter; nothing is searched here.
                LinkedSaleOrderId = ViewParams.Get<long?>("LinkedOrderId");
            }

            // Only the three number filters are copied from the incoming filter; its other fields
            // are ignored.
            if (ViewParams.HasValue<TransferFilter>("InputFilterParams"))
            {
                TransferFilter inputTransferFilterParams = ViewParams.Get<TransferFilter>("InputFilterParams");
                if (inputTransferFilterParams != null)
                {
                    // Backing fields are set with a manual change notice, so the same
                    // notifications go out as through the setters.
                    _orderNumber = inputTransferFilterParams.OrderNumber;
                    RaisePropertyChanged<string>(() => OrderNumber);
                    _sourceOrderNumber = inputTransferFilterParams.SourceOrderNumber;
                    RaisePropertyChanged<string>(() => SourceOrderNumber);
                    _referenceNumber = inputTransferFilterParams.ReferenceNumber;
                    RaisePropertyChanged<string>(() => ReferenceNumber);
                }
            }
        }

        /// <summary>
        /// Sets only the linked sale order and the status; every other filter field keeps its
        /// current value.
        /// </summary>
        protected override void ApplyLinkedInfoFilterParams()
        {
            Filter.BaseSaleOrderId = LinkedSaleOrderId;

            Filter.Status = Status;
        }

        /// <summary>
        /// Copies every filter input into Filter after the base fields are applied; each call
        /// overwrites these fields, so Filter reflects only the current inputs.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            // An item picked in the search box wins over ExternalItemIds. With neither, the list
            // is empty rather than null.
            Filter.ItemIds = new List<long>();
            if (SearchItemViewModel?.SelectedItem?.Id != null)
            {
                Filter.ItemIds = new List<long>() { SearchItemViewModel.SelectedItem.Id.Value };
            }
            else if (ExternalItemIds != null && ExternalItemIds.Count > 0)
            {
                Filter.ItemIds = ExternalItemIds;
            }

            // Both ends come from the same range; a range with only one end set sends null for the
            // other.
            Filter.RequestDateFrom = DateRange?.StartDate;
            Filter.RequestDateTo = DateRange?.EndDate;

            // The number filters are sent exactly as typed, with no trimming.
            Filter.OrderNumber = OrderNumber;
            Filter.ReferenceNumber = ReferenceNumber;
            Filter.SourceOrderNumber = SourceOrderNumber;
            Filter.BaseSaleOrderId = LinkedSaleOrderId;
            Filter.ExcludeIds = ExcludeIds;
            Filter.OnlyCheckStock = OnlyCheckStock;

            // Null when no user is selected, which sends no user restriction.
            Filter.UserId = SelectedUser?.Id;
            Filter.Description = Description;
            Filter.MPNNumber = MPNNumber;

            // For example, selected brands with ids 3, null and 8 give BrandIds of 3 and 8.
            Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

            Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

            Filter.ItemClassIds = SelectedItemClasses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

            Filter.DepartmentIds = SelectedDepartments?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

            // Sent so the service can return rows grouped by item.
            Filter.GroupByItem = GroupByItem;

            // An external store id set by the host screen overrides what the user selected.
            if (ExternalWarehouseFromId != null)
            {
                Filter.WarehouseFromId = ExternalWarehouseFromId.Value;
            }
            else
            {
                Filter.WarehouseFromId = SelectedWarehouse?.Id;
            }

            if (ExternalWarehouseToId != null)
            {
                Filter.WarehouseToId = ExternalWarehouseToId.Value;
            }
            else
            {
                Filter.WarehouseToId = SelectedToWarehouse?.Id;
            }

            // A pallet without an Id clears the pallet filter.
            if (SelectedPallet != null && SelectedPallet.Id.HasValue)
            {
                // A one-element list; the lookup offers a single pallet selection.
                Filter.PalletIds = new List<long> { SelectedPallet.Id.Value };
            }
            else
            {
                Filter.PalletIds = null;
            }

            // The customer id and the two customer flags are sent independently of each other.
            Filter.CustomerId = SelectedCustomer?.Id;
            Filter.WithCustomerOnly = OnlyWithCustomer;
            Filter.WithoutCustomerOnly = OnlyWithoutCustomer;
            Filter.SourceIsNotDraft = SourceIsNotDraft;
            Filter.SaleOrderStatus = SelectedSaleOrderStatus;
            // The raw status, including the -1 sentinel, is sent unchanged.
            Filter.Status = Status;
        }

        /// <summary>
        /// Resets each filter input to empty or to its role default, clears the item search and
        /// reloads; Status, ExcludeIds and the external store ids are not reset.
        /// </summary>
        protected override async Task ClearFilter()
        {
            // The target store and user reset to their role defaults, which may be null, rather
            // than to nothing.
            SelectedToWarehouse = DefaultToWarehouse;
            // The source store has no role default, so it is always cleared.
            SelectedWarehouse = null;
            DateRange = null;
            OrderNumber = null;
            ReferenceNumber = null;
            SourceOrderNumber = null;
            OnlyCheckStock = false;
            ExternalItemIds = null;
            SelectedUser = DefaultUser;
            Description = null;
            MPNNumber = null;
            SelectedBrands = new ObservableCollection<BrandDto>();
            SelectedCategories = new ObservableCollection<NameDescriptionDto>();
            SelectedDepartments = new ObservableCollection<NameDto>();
            SelectedItemClasses = new ObservableCollection<NameDescriptionDto>();
            GroupByItem = false;
            SelectedPallet = null;
            SelectedCustomer = null;
            OnlyWithCustomer = false;
            OnlyWithoutCustomer = false;
            SourceIsNotDraft = false;
            SelectedSaleOrderStatus = null;
            // SelectAll has no setter, so the field is cleared and the change is raised by hand.
            _selectAll = false;
            RaisePropertyChanged(() => SelectAll);
            // Clears the item picked in the search box so ApplySearchParams falls back to an empty
            // item list.
            SearchItemViewModel.Clear();
            // Reloads only after every field is reset, so the reload sees the cleared inputs.
            await RefreshData();
        }

        /// <summary>
        /// Loads the counters from Filter as it stands; ApplySearchParams is not called here first.
        /// </summary>
        protected override async Task RefreshCounters()
        {
            Counter = await _service.LoadCounter(Filter);
        }

        /// <summary>
        /// Builds the column list with visibility callbacks and hands it to the column selector
        /// under a fixed storage key.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            List<ColumnSelectorItemViewModel> columnSelectorItems = new List<ColumnSelectorItemViewModel>();

            // Each column is resolved fresh from the container, so every entry is a separate
            // instance.
            void AddColumn(string caption, bool isVisible, Func<bool> canShow = null)
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map(caption, isVisible, canShow);
                columnSelectorItems.Add(column);
            }

            // Columns are added to the list in the order of these calls.
            AddColumn("Transfer #", true);
            AddColumn("Date", true);
            // Item Name, Description and Qty belong to the request view, while Total Qty below
            // takes their place for real orders.
            AddColumn("Item Name", true, ShowRequestColumns);
            AddColumn("Description", true, ShowRequestColumns);
            AddColumn("Qty", true, ShowRequestColumns);
            AddColumn("Total Qty", true, ShowNotRequestColumns);
            AddColumn("Pallet #", true);
            AddColumn("Store From", true);
            AddColumn("Store To", true);
            // From Stock and To Stock start hidden; LoadStockForRowsAsync fills their values after
            // each load.
            AddColumn("From Stock", false, ShowRequestColumns);
            AddColumn("To Stock", false, ShowRequestColumns);
            AddColumn("Created By", true);
            AddColumn("Type", true, ShowRequestColumns);
            AddColumn("Reference #", true, ShowNotRequestColumns);
            // The Status column is hidden in the request view, where every row carries the
            // sentinel.
            AddColumn("Status", true, ShowStatusColumn);
            AddColumn("Source", true);
            AddColumn("Customer", true);
            AddColumn("Vendor", true);
            // Receive Status is offered only while the list shows In Transit orders.
            AddColumn("Receive Status", true, ShowInTransitStatus);
            AddColumn("SO #", true, ShowRequestColumns);
            AddColumn("WO #", true, ShowRequestColumns);

            // Saving the column layout is enabled except when this list is embedded as a tab.
            return await ColumnSelector.Init(columnSelectorItems, "TransferListColumns", ViewMode != ViewMode.FromTab);
        }
        
        /// <summary>
        /// Runs the base post-load step first, then starts the stock lookup for the rows just
        /// loaded.
        /// </summary>
        protected override async Task ActionAfterLoad(bool concat, IEnumerable<TransferOrderListItemViewModel> concatItems)
        {
            await base.ActionAfterLoad(concat, concatItems);
            // Stock is loaded fire-and-forget so the grid shows rows at once; FromStock and
            // ToStock fill in later. Only the rows from this load are queried, so paged or
            // concatenated loads do not refetch earlier rows.
            _ = LoadStockForRowsAsync(concatItems);
        }
        
        /// <summary>
        /// Builds one batched stock query for the given rows and writes the answers into FromStock
        /// and ToStock. For example, one row for item 5 from store 1 to store 2 asks for "5_1" and
        /// "5_2" and, if both come back, sets both columns.
        /// </summary>
        private async Task LoadStockForRowsAsync(IEnumerable<TransferOrderListItemViewModel> rows)
        {
            // Rows without an item cannot have stock, so they are dropped up front; an empty or
            // null input returns without a service call.
            var rowList = rows?.Where(x => x.ItemId.HasValue).ToList();
            if (rowList is null || rowList.Count == 0)
            {
                return;
            }

            // A single request object collects every item and store pair for one service call.
            var param = new LoadItemAvailableQtyStoreParam();
            // Keys already requested, so each item and store pair is asked for once even when many
            // rows share it. For example, two rows for item 5 from store 1 to store 2 produce two
            // request items, not four.
            var seen = new HashSet<string>();
            foreach (var row in rowList)
            {
                // ItemId has a value here, since rows without one were dropped above.
                var itemId = row.ItemId!.Value;
                // Both the source and the target store are queried, each with the row's unit of
                // measure.
                AddStockRequestItem(param, seen, itemId, row.Model.WarehouseFromId, row.Model.UnitOfMeasureId);
                AddStockRequestItem(param, seen, itemId, row.Model.WarehouseToId, row.Model.UnitOfMeasureId);
            }

            // Every row may lack both store ids, leaving nothing to ask for.
            if (param.Items.Count == 0)
            {
                return;
            }

            // Results without a store cannot be matched to a row and are skipped. Grouping keeps
            // the first quantity when the service returns duplicates, so ToDictionary cannot throw
            // on a repeated key.
            var stockLookup = (await _itemService.LoadItemsAvailableQtyByStores(param))
                .Where(x => x.WarehouseId.HasValue)
                .GroupBy(x => StockKey(x.ItemId, x.WarehouseId))
                .ToDictionary(g => g.Key, g => g.First().AvailInStockQty);

            // Second pass over the same rows, writing the results back.
            foreach (var row in rowList)
            {
                var itemId = row.ItemId!.Value;
                // A row keeps its previous FromStock when no matching result came back.
                if (row.Model.WarehouseFromId.HasValue && stockLookup.TryGetValue(StockKey(itemId, row.Model.WarehouseFromId), out var fromStock))
                {
                    row.FromStock = fromStock;
                }

                if (row.Model.WarehouseToId.HasValue && stockLookup.TryGetValue(StockKey(itemId, row.Model.WarehouseToId), out var toStock))
                {
                    row.ToStock = toStock;
                }
            }
        }

        private void AddStockRequestItem(LoadItemAvailableQtyStoreParam param, HashSet<string> seen, long itemId, long? warehouseId, long? unitOfMeasureId)
        {
            // Seen.Add returns false for a key already present, which filters duplicates and
            // records new keys in one step. A missing store id adds nothing.
            if (!warehouseId.HasValue || !seen.Add(StockKey(itemId, warehouseId)))
            {
                return;
            }

            // The unit of measure sent is the one from the first row seen for a key; a later row
            // with the same item and store but another unit adds no line.
            param.Items.Add(new LoadItemAvailableQtyStoreParamItem
            {
                ItemId = itemId,
                WarehouseId = warehouseId,
                UnitOfMeasureId = unitOfMeasureId
            });
        }

        /// <summary>
        /// The key joins the item id and the store id with an underscore, so item 12 in store 7
        /// gives "12_7". The unit of measure is not part of the key, so pairs that differ only by
        /// unit share one entry.
        /// </summary>
        private string StockKey(long itemId, long? warehouseId)
        {
            return $"{itemId}_{warehouseId}";
        }

        /// <summary>
        /// Detaches handlers, destroys and nulls each panel, then lets the base finish; the null
        /// checks skip panels already destroyed.
        /// </summary>
        protected override void DestroyInternal()
        {
            // Breaks the back link set in the constructor.
            SearchItemViewModel.ParentViewModel = null;

            if (TransferOrderQuickViewPanel != null)
            {
                TransferOrderQuickViewPanel.Destroy();
                TransferOrderQuickViewPanel = null;
            }

            if (OrderListViewItemsPanelViewModel != null)
            {
                // Handlers are removed before the panels are destroyed so that destroyed panels
                // keep no reference to this view model.
                OrderListViewItemsPanelViewModel.Saved -= OrderListViewItemsPanelViewModel_Saved;
                OrderListViewItemsPanelViewModel.Destroy();
                OrderListViewItemsPanelViewModel = null;
            }

            if (TransferOrderActionsManagerPanelViewModel != null)
            {
                TransferOrderActionsManagerPanelViewModel.Saved -= TransferOrderActionsManagerPanelViewModel_Saved;
                TransferOrderActionsManagerPanelViewModel.Destroy();
                TransferOrderActionsManagerPanelViewModel = null;
            }

            if (ItemQuickViewDetailedPanel != null)
            {
                ItemQuickViewDetailedPanel.Destroy();
                ItemQuickViewDetailedPanel = null;
            }

            if (PriceHistoryDetailedPanel != null)
            {
                PriceHistoryDetailedPanel.Destroy();
                PriceHistoryDetailedPanel = null;
            }

            if (CustomerQuickViewDetailedPanel != null)
            {
                CustomerQuickViewDetailedPanel.Destroy();
                CustomerQuickViewDetailedPanel = null;
            }

            // The column selector is destroyed but not nulled.
            ColumnSelector?.Destroy();

            // The base cleanup runs last, after every panel here is gone.
            base.DestroyInternal();
        }

        /// <summary>
        /// Wraps each DTO in a row view model that holds this list as its owner.
        /// </summary>
        protected override IEnumerable<TransferOrderListItemViewModel> MapSearchResultToItems(
            IEnumerable<TransferOrderListDto> items)
        {
            return items.Select(x => new TransferOrderListItemViewModel(x, this));
        }

        /// <summary>
        /// Runs when an edit is requested; in the request view it only clears the id, otherwise it
        /// opens the edit screen.
        /// </summary>
        protected override void ShowEditDialog()
        {

            // In the request view there is no order to edit, so the pending Id is cleared and no
            // edit screen opens.
            if (Status == (TransferOrderStatus)(-1))
            {
                ViewParams["Id"] = null;
                return;
            }

            _navigationExplorer.ShowTransferOrderEdit();
        }

        /// <summary>
        /// After the base handling, keeps an open quick view in step with the newly selected saved
        /// order.
        /// </summary>
        protected override void OnSelectedModelChanged()
        {
            base.OnSelectedModelChanged();

            // Unsaved rows or a cleared selection leave the quick view as it is.
            if (SelectedModel?.Model?.Id is null)
            {
                return;
            }

            // The quick view follows the selection only while it is already open.
            if (TransferOrderQuickViewPanel != null && TransferOrderQuickViewPanel.IsVisiblePanel)
            {
                TransferOrderQuickViewPanel.Show(SelectedModel.Model.Id);
            }
        }

        /// <summary>
        /// Opens the quick view of the given row's transfer order; a row without an order id shows nothing.
        /// </summary>
        private void ShowQuickView(TransferOrderListItemViewModel item)
        {
            if (item?.Model?.Id is null)
            {
                return;
            }

            TransferOrderQuickViewPanel.Show(item.Model.Id);
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Hooks the actions manager panel's Saved event after the base attaches its own events.
        /// </summary>
        protected override void AttachEvents()
        {
            base.AttachEvents();

            if (TransferOrderActionsManagerPanelViewModel != null)
            {
                // The Saved handler is attached here and detached in DestroyInternal, so the two
                // must stay paired.
                TransferOrderActionsManagerPanelViewModel.Saved += TransferOrderActionsManagerPanelViewModel_Saved;
            }

        }

        /// <summary>
        /// The payload is ignored; any added item triggers a full refresh.
        /// </summary>
        private void AddedNewModel(long obj)
        {
            // The task is discarded so the messenger callback returns without waiting for the
            // reload.
            _ = RefreshData();
        }
        
        /// <summary>
        /// In the request view with a selection, checks that every request shares one store pair,
        /// asks about combining duplicates if needed, creates the order and stores its id; every
        /// path that does not return early then opens the edit screen. For example, rows holding
        /// requests {4,5}, {6} and {7} give ids 4, 5, 6 and 7, and combining is allowed without a
        /// prompt.
        /// </summary>
        private async Task CreateTransferAsync()
        {
            // A transfer is created from requests only in the request view with a selection;
            // otherwise the edit screen opens with whatever Id is already in ViewParams.
            if (Status == (TransferOrderStatus)(-1))
            {
                // Selected rows in the current list only; rows filtered out of view are not
                // included.
                var selectedItems = Items.Where(x => x.Selected).ToList();
                if (selectedItems.Count > 0)
                {
                    // The first selected row's model is the reference for both the store check and
                    // the duplicate check.
                    var firstRequest = selectedItems.Select(x => x.Model).First();

                    // Every selected request must share the first request's source and target
                    // store, because one transfer order has one pair of stores.
                    if (selectedItems.Any(x =>
                            x.Model.WarehouseFromId != firstRequest.WarehouseFromId ||
                            x.Model.WarehouseToId != firstRequest.WarehouseToId))
                    {
                        _messageDialog.Show(Dictionary.m_TransferOrderCouldBeCreatedOnlyForItemsFromTheSameStore,
                            MessageType.Error,
                            MessageBoxButton.OK);
                        return;
                    }

                    // A grouped row can stand for several requests, so all their ids are flattened
                    // into one list.
                    long[] requestIds = selectedItems.SelectMany(x => x.RequestIds).ToArray();

                    // A row holding more than one request is already combined, so combining is
                    // allowed without asking.
                    bool allowToCombineSameRequestItems =
                        selectedItems.Any(x => x.RequestIds.Count > 1);

                    // This compares by value against the first request only, not across every
                    // pair; the row holding the first request itself is skipped by reference.
                    bool haveItemsWithSameItemStore = selectedItems
                        .Where(x => x.Model != firstRequest)
                        .Any(x => RequestsEqual(x.Model, firstRequest));

                    // The prompt appears only when the company setting enables it, nothing is
                    // combined yet, a same item and store duplicate exists, and more than one
                    // request is involved.
                    if (_showTransferRequestCombinePopupForSameRequestItems && !allowToCombineSameRequestItems && haveItemsWithSameItemStore && requestIds.Length > 1)
                    {
                        allowToCombineSameRequestItems = _messageDialog.Show(Dictionary.m_YouWantToCombineSameTransferRequests,
                            MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
                    }

                    // The service returns the new transfer order's id.
                    var id = await _service.CreateByRequests(requestIds, allowToCombineSameRequestItems);

                    // The edit screen reads the new order's id from the shared ViewParams, so it
                    // must be set before navigation.
                    ViewParams["Id"] = id;
                }
            }

            // Also runs in the request view with nothing selected, opening the edit screen without
            // setting an id.
            _navigationExplorer.ShowTransferOrderEdit();
        }

        /// <summary>
        /// Requests count as the same when item, unit and both stores match; a null on either side
        /// is never equal.
        /// </summary>
        private bool RequestsEqual(TransferOrderListDto firstRequest, TransferOrderListDto secondRequest)
        {
            return firstRequest != null
                   && secondRequest != null
                   && firstRequest.ItemId == secondRequest.ItemId
                   && firstRequest.UnitOfMeasure?.Id == secondRequest.UnitOfMeasure?.Id
                   && firstRequest.WarehouseFromId == secondRequest.WarehouseFromId
                   && firstRequest.WarehouseToId == secondRequest.WarehouseToId;
        }

        /// <summary>
        /// Runs three service stages in order: parse the file, create any new objects it needs,
        /// then create the transfer; an error at any stage stops before the next.
        /// </summary>
        private async Task UploadFileAsync()
        {
            try
            {
                // Only .xlsb files are offered in the picker.
                OpenFileDialog dlg = new OpenFileDialog
                {
                    DefaultExt = ".xlsb",
                    Filter = "Excel Binary Workbook (*.xlsb)|*.xlsb"
                };

                // A cancelled dialog returns false or null, and nothing further happens.
                bool? result = dlg.ShowDialog();

                if (result == true)
                {
                    // The stream stays open until this block ends, after all three service calls
                    // and the navigation.
                    await using var stream = await _excelHelper.OpenFromFile(dlg.FileName);
                    var parseResult = await _service.ParseExcelFile(stream);

                    // Only the first parse error is shown, and nothing is created while any error
                    // exists.
                    if (parseResult.ParseErrors?.Any() == true)
                    {
                        _messageDialog.Show(parseResult.ParseErrors.First(), MessageType.Error, MessageBoxButton.OK);
                        return;
                    }

                    // This runs as a second stage after parsing succeeds, and it can also fail
                    // with its own errors.
                    var createNewObjectResult = await _service.CreateNewObjects(parseResult.Items);

                    if (createNewObjectResult.ParseErrors?.Any() == true)
                    {
                        _messageDialog.Show(createNewObjectResult.ParseErrors.First(), MessageType.Error,
                            MessageBoxButton.OK);
                        return;
                    }
                    // A file that parses cleanly but yields no rows is reported rather than
                    // producing an empty transfer.
                    if(createNewObjectResult.Items== null || createNewObjectResult.Items.Count == 0)
                    {
                        _messageDialog.Show("No Data can be uploaded", MessageType.Info,
                            MessageBoxButton.OK);
                        return;
                    }
                    // Creates the transfer from the items returned by the second stage, not from
                    // the raw parse result.
                    var modelId = await _service.CreateByExcelFile(createNewObjectResult.Items);
                    // The new order's id is placed in ViewParams before the edit screen opens.
                    ViewParams["Id"] = modelId;
                    _navigationExplorer.ShowTransferOrderEdit();
                }
            }
            catch (Exception ex)
            {
                // Any failure from the dialog, the file, or the service is shown to the user and
                // not rethrown, so the command never faults.
                _messageDialog.Show(ex);
            }
        }

        /// <summary>
        /// Pages the target store lookup with the same search arguments as the source store lookup.
        /// </summary>
        private async Task<bool> SearchToWarehousesByName(SearchFilterModel filter)
        {
            var models = await _warehouseService.Search(filter.GetNameFilter(), false, ExcludeSalesTypeInAllocationStores, true);

            // Skip 0 means a new search and replaces the list; a later page appends. The return
            // value tells the lookup whether more pages may exist.
            if (filter.Skip == 0)
            {
                ToWarehouses = new ObservableRangeCollection<NameDto>(models);
            }
            else
            {
                ToWarehouses.AddRange(models);
            }

            // For example, a first page of twenty stores replaces the list and returns true; an
            // empty later page adds nothing and returns false.
            return models.Any();
        }

        /// <summary>
        /// Pages the source store lookup, filling Warehouses instead of ToWarehouses.
        /// </summary>
        private async Task<bool> SearchFromWarehousesByName(SearchFilterModel filter)
        {
            var models = await _warehouseService.Search(filter.GetNameFilter(), false, ExcludeSalesTypeInAllocationStores, true);

            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<NameDto>(models);
            }
            else
            {
                Warehouses.AddRange(models);
            }

            return models.Any();
        }

        /// <summary>
        /// Opens whatever kind of transaction the model's BusinessObjectType names; a model without
        /// an Id does nothing.
        /// </summary>
        private void OpenTransaction(NameDto model)
        {
            if (model?.Id == null)
            {
                return;
            }

            _ = _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
        }

        /// <summary>
        /// Shows the customer quick view for the clicked customer; a missing id does nothing.
        /// </summary>
        private void ShowCustomerQuickView(NameDto model)
        {
            if (model?.Id == null)
            {
                return;
            }

            CustomerQuickViewDetailedPanel.Show(model.Id.Value);
            // Only one side panel is shown at a time, so opening the customer panel hides the item
            // panel.
            ItemQuickViewDetailedPanel.IsVisiblePanel = false;
        }

        /// <summary>
        /// Shows the item quick view for the given item; a null id does nothing.
        /// </summary>
        private void OpenItemQuickView(long? id)
        {
            if (id == null)
            {
                return;
            }

            ItemQuickViewDetailedPanel.Show(id.Value);
            // Opening the item panel hides the customer panel for the same reason.
            CustomerQuickViewDetailedPanel.IsVisiblePanel = false;
        }

        /// <summary>
        /// Shows vendor price history for the row's item and unit, then hides both quick view
        /// panels so it is the only side panel shown.
        /// </summary>
        private void ShowItemPriceHistory(TransferOrderListItemViewModel row)
        {
            if (row?.ItemId == null)
            {
                return;
            }

            var inputParams = new VendorPriceHistoryPanelInputParams()
            {
                ItemId = row.ItemId,
                UnitOfMeasureId = row.Model.UnitOfMeasureId,
                IsCustomerFlow = true
            };

            PriceHistoryDetailedPanel.ShowTabMode(inputParams, false);
            ItemQuickViewDetailedPanel.IsVisiblePanel = false;
            CustomerQuickViewDetailedPanel.IsVisiblePanel = false;
        }

        /// <summary>
        /// Reloads the list after the items panel saves.
        /// </summary>
        private void OrderListViewItemsPanelViewModel_Saved(object sender, EventArgs e)
        {
            _ = RefreshData();
        }

        /// <summary>
        /// Sends the ids of the selected saved orders to the items panel, together with an empty
        /// sale order list.
        /// </summary>
        private void ViewItems()
        {
            // Rows without an Id are left out, so a selection made only of unsaved rows counts as
            // empty.
            var ids = Items.Where(x => x.Selected && x.Model?.Id != null).Select(x => x.Model).ToList();
            if (ids.Count == 0)
            {
                _messageDialog.Show("At least one Order must be selected.", MessageType.Warning, MessageBoxButton.OK);
                return;
            }

            // Every model here already has an Id, so this only unwraps the values.
            var transferOrderIds = ids.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();

            OrderListViewItemsPanelViewModel.Show(new OrderListViewItemsPanelModel()
            {
                SaleOrderIds = new List<long>(),
                TransferOrderIds = transferOrderIds
            });
        }

        /// <summary>
        /// Counts any selected row, saved or not.
        /// </summary>
        private bool CanViewItems()
        {
            return Items?.Any(x => x.Selected) == true;
        }
        
        /// <summary>
        /// Passes the selected target store, or null, then opens the dialog; the search starts once
        /// that call returns and is not awaited.
        /// </summary>
        private void ReceiveByPallet()
        {
            ViewParams["Warehouse"] = SelectedToWarehouse?.Id;
            _navigationExplorer.ShowReceiveByPalletDialog();
            Search().Forget();
        }

        /// <summary>
        /// Compares every selected order's store pair with the first selected order's pair.
        /// </summary>
        private bool SelectedTransfersHaveSameStores()
        {
            var selectedTransfers = Items.Where(x => x.Selected).ToList();
            if (selectedTransfers.Count == 0)
            {
                // An empty selection counts as same-store so that the no-selection receipt paths
                // below can still run.
                return true;
            }

            var firstTransfer = selectedTransfers.First().Model;
            return selectedTransfers.All(x => TransferSameStores(firstTransfer, x.Model));
        }

        /// <summary>
        /// Two orders match when both the source and the target store ids are equal, with nulls
        /// equal to each other.
        /// </summary>
        private bool TransferSameStores(TransferOrderListDto firstTransfer, TransferOrderListDto secondTransfer)
        {
            return firstTransfer.WarehouseFromId == secondTransfer.WarehouseFromId && firstTransfer.WarehouseToId == secondTransfer.WarehouseToId;
        }

        /// <summary>
        /// Builds an item receipt in one of four ways: with nothing selected, by view mode through
        /// the receipt service; with a selection, through the transfer order service, using a
        /// breakdown dialog for In Transit or a plain confirmation otherwise. Each path reports the
        /// result through the messenger or a message.
        /// </summary>
        private async Task CreateReceiptAsync()
        {
            if (!SelectedTransfersHaveSameStores())
            {
                _messageDialog.Show("Create receipt can be applied to the same store transfer orders only.",
                    MessageType.Error, MessageBoxButton.OK);
                return;
            }
            
            
            // With nothing selected the receipt is built without order ids; which service path
            // runs depends on the view mode.
            var selectedOrders = Items.Where(x => x.Selected).ToList();
            if (selectedOrders.Count == 0)
            {
                // The view mode is read from ViewParams under this key, not from the ViewMode
                // property.
                if (ViewParams.Get<ViewMode>("IViewParams.ViewMode") == ViewMode.Add ||
                    ViewParams.Get<ViewMode>("IViewParams.ViewMode") == ViewMode.EditDrawer)
                {
                    // All three diff arguments are passed as 0 together with an empty id list.
                    const int warehousesDiff = 0;
                    const int itemTypesDiff = 0;
                    const int itemsDiff = 0;
                    // The current user's id is passed first, with the empty id list and the three
                    // zero values after it.
                    var receiptModel = await _itemReceiptService.CreateReceiptByTransferOrders(
                        _securityManager.CurrentUser.Id,
                        new List<long>(),
                        itemTypesDiff,
                        itemsDiff,
                        warehousesDiff);

                    if (receiptModel.Status == ItemReceiptStatus.UnConfirmedTransfers
                        || receiptModel.Status == ItemReceiptStatus.UnConfirmedPurchaseOrders
                        || receiptModel.Status == ItemReceiptStatus.UnConfirmedWorkOrders)
                    {
                        // Unconfirmed statuses go to a confirmation dialog; any status other than
                        // these and Confirmed raises no message.
                        Messenger?.Send(EventMessageTypes.UnConfirmedMessageDialog, receiptModel);
                    }
                    else if (receiptModel.Status == ItemReceiptStatus.Confirmed)
                    {
                        // A confirmed receipt is mapped to an ItemReceiptDto before being sent.
                        Messenger?.Send(EventMessageTypes.ItemReceiptCreated, ModelMapper.Map(receiptModel, new ItemReceiptDto()));
                    }

                    return;
                }
                else
                {
                    // An empty id list is sent in this mode as well.
                    var ids = new List<long>();

                    var createReceiptFromMultipleStoreTransferOrdersResult =
                        await _itemReceiptService.CreateReceiptFromMultipleStores(ids);
                    // Every error is shown in turn, and no receipt message is raised.
                    if (createReceiptFromMultipleStoreTransferOrdersResult.Errors?.Any() == true)
                    {
                        foreach (var error in createReceiptFromMultipleStoreTransferOrdersResult.Errors)
                        {
                            _messageDialog.Show(error);
                        }

                        return;
                    }

                    // The service result is mapped to a model only to read its status.
                    var receiptModelMultipleStores = ModelMapper.Map(
                        createReceiptFromMultipleStoreTransferOrdersResult.ItemReceipt, new ItemReceiptModel());

                    if (receiptModelMultipleStores.Status == ItemReceiptStatus.UnConfirmedTransfers
                        || receiptModelMultipleStores.Status == ItemReceiptStatus.UnConfirmedPurchaseOrders
                        || receiptModelMultipleStores.Status == ItemReceiptStatus.UnConfirmedWorkOrders)
                    {
                        Messenger?.Send(EventMessageTypes.UnConfirmedMessageDialog,
                            receiptModelMultipleStores);
                    }
                    else if (receiptModelMultipleStores.Status == ItemReceiptStatus.Confirmed)
                    {
                        // For a confirmed receipt, the service's own ItemReceipt is sent, not the
                        // mapped model.
                        Messenger?.Send(EventMessageTypes.ItemReceiptCreated, createReceiptFromMultipleStoreTransferOrdersResult.ItemReceipt);
                    }

                    return;
                }
            }

            // Distinct guards against a grouped selection repeating the same order id.
            var selectedIds = selectedOrders.Where(x => x.Id.HasValue).Select(x => x.Id.Value).Distinct().ToList();
            ModalMessageBoxResult modalMessageBoxResult;

            // In Transit orders get the breakdown choice dialog; every other status gets a plain
            // confirmation.
            if (Status == TransferOrderStatus.InTransit)
            {
                // The dialog choice maps to an integer that is cast to both the breakdown type and
                // the selection mode, so both enums must keep matching numeric values: Yes gives
                // 0, Qty gives 2, StatusLine gives 3, PackSize gives 4. No choice produces 1.
                int index = 0;

                // The dialog's result decides both whether to continue and the breakdown index
                // below.
                modalMessageBoxResult = await _dialogHelper.CreateItemReceiptMessageDialog();
                if (modalMessageBoxResult == ModalMessageBoxResult.Cancel ||
                    modalMessageBoxResult == ModalMessageBoxResult.No)
                {
                    return;
                }
                if(modalMessageBoxResult == ModalMessageBoxResult.Yes)
                    index = 0;

                if (modalMessageBoxResult == ModalMessageBoxResult.Qty)
                    index = 2;

                if (modalMessageBoxResult == ModalMessageBoxResult.StatusLine)
                    index = 3;

                if (modalMessageBoxResult == ModalMessageBoxResult.PackSize)
                    index = 4;

                // Both properties take the same index, cast to their own enum types.
                var parameters = new ItemReceiptPageLoadParameters
                {
                    DefaultBreakdownType = (ItemReceiptBreakdownType)index,
                    SelectionMode =  (ObjectSelectionModes)index,
                };

                // A null result means the receipt could not be built for these orders.
                var model = await _service.CreateItemReceiptByTransferOrdersWithMultipleStores(selectedIds, parameters);
                if (model == null)
                {
                    _messageDialog.Show(Dictionary.m_CanNotCreateReceiptSelectedTransf);
                    return;
                }
                // The created receipt goes out through the messenger rather than through
                // navigation.
                Messenger?.Send(EventMessageTypes.ItemReceiptCreated, model);
            }
            else
            {
                // Outside In Transit a plain Yes or No confirmation replaces the breakdown dialog,
                // and the selection mode is fixed to Qty.
                if (_messageDialog.Show(Dictionary.m_VisualCreatedReceiptSelectedTransfer, MessageType.Question, MessageBoxButton.YesNo) !=
                    MessageBoxResult.Yes)
                {
                    return;
                }

                // The breakdown type stays at its enum's zero value on this path.
                var index = 0;

                var parameters = new ItemReceiptPageLoadParameters
                {
                    DefaultBreakdownType = (ItemReceiptBreakdownType)index,
                    SelectionMode = ObjectSelectionModes.Qty,
                    LoadFromOrder = BusinessObjectType.TransferOrder
                };

                // A null result means the receipt could not be built for these orders.
                var result = await _service.CreateReceiptFromMultipleStores(selectedIds, parameters);
                if (result == null)
                {
                    _messageDialog.Show(Dictionary.m_CanNotCreateReceiptSelectedTransf);
                    return;
                }

                // This path triggers synchronously, while the other receipt paths trigger
                // asynchronously.
                Messenger.Send(EventMessageTypes.ItemReceiptCreated, result);
            }
        }

        /// <summary>
        /// Enabled while any row is selected.
        /// </summary>
        private bool CanBulkCloseTransferOrders()
        {
            return Items.Any(x => x.Selected);
        }

        /// <summary>
        /// Asks for confirmation, then passes the selected saved orders to the actions manager
        /// panel as a bulk close action.
        /// </summary>
        private void BulkCloseTransferOrders()
        {
            var ids = Items.Where(x => x.Selected).ToList();
            if (ids.Count == 0)
            {
                return;
            }

            // Anything other than Yes cancels the close.
            if (_messageDialog.Show(Dictionary._mAreYouSureWantCloseTransferOrder, MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }

            // Selected rows without an Id are skipped; the number becomes the display name that
            // the actions panel shows.
            var transferOrdersToClose = ids.Where(x => x.Id != null).Select(x => new NameDto()
            {
                Id = x.Id,
                BusinessObjectType = BusinessObjectType.TransferOrder,
                Name = x.Number
            }).ToList();

            TransferOrderActionManagerInputModel filters = new()
            {
                TransferOrdersToBulkClose = transferOrdersToClose,
                Action = ActionType.BulkCloseTransferOrder,
                ActionDisplayName = Dictionary.t_BulkCloseOrderActionManagerTitle,
                NextAction = ActionsManagerNextAction.Cancel,
                CallerId = OrderListViewItemsPageType.Transfer
            };
            // The close itself runs in the actions manager panel; its Saved event refreshes this
            // list.
            TransferOrderActionsManagerPanelViewModel.Show(filters);
        }

        /// <summary>
        /// Column visibility callbacks are evaluated against the current Status, so request-only
        /// columns follow the -1 sentinel.
        /// </summary>
        private bool ShowRequestColumns()
        {
            return Status == (TransferOrderStatus)(-1);
        }

        /// <summary>
        /// The inverse of ShowRequestColumns; the Total Qty and Reference # columns use it.
        /// </summary>
        private bool ShowNotRequestColumns()
        {
            return Status != (TransferOrderStatus)(-1);
        }

        /// <summary>
        /// Used only by the Receive Status column.
        /// </summary>
        private bool ShowInTransitStatus()
        {
            return Status == TransferOrderStatus.InTransit;
        }

        /// <summary>
        /// Used by the Status column and returns the same as ShowNotRequestColumns.
        /// </summary>
        private bool ShowStatusColumn()
        {
            return Status != (TransferOrderStatus)(-1);
        }

        /// <summary>
        /// Deletes nothing itself; the actions manager panel runs the removal, and its Saved event
        /// then reloads the list.
        /// </summary>
        private void DeleteTransferRequests()
        {
            // Only request rows are taken, and a grouped row contributes every request id it
            // holds.
            var requestIds = Items.Where(x => x.Status == (TransferOrderStatus)(-1) && x.Selected).ToList().SelectMany(x => x.RequestIds).ToList();

            var filters = new TransferOrderActionManagerInputModel()
            {
                Action = ActionType.RemoveRequestTransferOrder,
                RequestIds = requestIds,
                ActionDisplayName = Dictionary.m_removeToRequestsManagersTitle
            };

            TransferOrderActionsManagerPanelViewModel.Show(filters);
        }

        /// <summary>
        /// Checks the selection, asks for confirmation, merges the orders through the service and
        /// opens the merged order in the edit screen, with the wait indicator on throughout.
        /// </summary>
        private async Task MergeDraftTransferOrdersAsync()
        {
            // The wait indicator is cleared in finally, so every early return and any exception
            // also clear it.
            Wait(true);
            try
            {
                List<TransferOrderListItemViewModel> selectedRequests = Items.Where(x => x.Selected).ToList();

                // A merge needs at least two orders, all in Draft, all with the same source and
                // target store.
                if (selectedRequests.Count < 2)
                {
                    _messageDialog.Show(Dictionary.m_mergeTransferOrdersSelectMoreThenOne);
                    return;
                }

                if (selectedRequests.Any(s => s.Status != TransferOrderStatus.Draft))
                {
                    _messageDialog.Show(Dictionary.m_mergeTransferOrdersAllShouldBeInDraft);
                    return;
                }

                if (selectedRequests.Any(s => s.Model.WarehouseFromId != selectedRequests[0].Model.WarehouseFromId) ||
                    selectedRequests.Any(s => s.Model.WarehouseToId != selectedRequests[0].Model.WarehouseToId))
                {
                    _messageDialog.Show(Dictionary.m_mergeTransferOrdersCantMergeForDifferent);
                    return;
                }

                var dialogResult = _messageDialog.Show(Dictionary.m_mergeTransferOrdersAreYouSure,
                    MessageType.Question, MessageBoxButton.YesNo);

                // Only an explicit No cancels; any other result continues with the merge.
                if (dialogResult == MessageBoxResult.No)
                {
                    return;
                }

                // Rows without an Id are left out, so fewer ids than the rows counted above may be
                // sent.
                long[] selectedTransferIds = selectedRequests
                    .Where(s => s.Id.HasValue)
                    .Select(x => x.Id.Value)
                    .ToArray();

                // The service returns the id of the merged order, which the edit screen then
                // opens.
                var id = await _service.MergeDraftOrders(selectedTransferIds);

                ViewParams["Id"] = id;
                _navigationExplorer.ShowTransferOrderEdit();
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Enabled while at least one selected row is a request.
        /// </summary>
        private bool CanDeleteTransferRequests()
        {
            return Items.Any(x => x.Status == (TransferOrderStatus)(-1) && x.Selected);
        }

        /// <summary>
        /// Enabled while at least one selected request row has an item.
        /// </summary>
        private bool CanCreatePoRequests()
        {
            return Items.Any(x => x.Status == (TransferOrderStatus)(-1) &&
                                  x.Selected &&
                                  x.ItemId.HasValue);
        }

        /// <summary>
        /// Sends one purchase order request per selected request row to the transfer request
        /// service, then reloads the list; any failure is shown in a message.
        /// </summary>
        private async Task CreatePoRequestsAsync()
        {
            try
            {
                // Rows without an item or a target store are dropped here even though
                // CanCreatePoRequests checks only the item. The target store becomes the purchase
                // request's store and the row total becomes its quantity.
                List<TransferOrderListItemViewModel> selectedItems =
                    Items.Where(x => x.Status == (TransferOrderStatus)(-1) &&
                                     x.Selected &&
                                     x.ItemId.HasValue &&
                                     x.Model.WarehouseToId.HasValue).ToList();

                // The service returns the ids of the created purchase order requests.
                IList<long> purchaseOrderRequestIds = await _transferRequestService.CreatePoRequestFromTransferOrder(selectedItems.Select(x => new CreatePurchaseOrderRequestDto()
                {
                    ItemId = x.ItemId,
                    Qty = x.Total,
                    WarehouseId = x.Model.WarehouseToId,
                    UnitOfMeasureId = x.Model.UnitOfMeasureId
                }).ToList());

                // This action object is built but not passed anywhere; only the refresh below
                // follows.
                var createPoRequestFromTransferAction = new OMS.Domain.Models.ActionsManager.TransferOrder.CreatePoRequestFromTransferAction()
                {
                    PurchaseOrderRequestIds = purchaseOrderRequestIds,
                    TransferOrderIds = selectedItems.SelectMany(x => x.RequestIds).ToList()
                };

                // Calls the shared refresh handler directly, with the action name as the sender.
                ActionsManagerPanel_Saved(OMS.Domain.Models.ActionsManager.TransferOrder.CreatePoRequestFromTransferAction.ActionName, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                _messageDialog.Show(ex);
            }
        }

        /// <summary>
        /// Reloads the list without awaiting it.
        /// </summary>
        private void ActionsManagerPanel_Saved(object sender, EventArgs e)
        {
            _ = RefreshData();
        }

        /// <summary>
        /// Reloads the list after the actions manager panel saves, for example after a bulk close
        /// or a request removal.
        /// </summary>
        private void TransferOrderActionsManagerPanelViewModel_Saved(object sender, EventArgs e)
        {
            _ = RefreshData();
        }

        /// <summary>
        /// Builds a user filter from the lookup's name, skip and take, narrowing it to the user's
        /// store for one role.
        /// </summary>
        private async Task<bool> SearchUsersByName(SearchFilterModel filter)
        {
            NameFilter modelFilter = filter.GetNameFilter();
            var searchFilter = new UserFilter { Name = modelFilter.Name, Skip = modelFilter.Skip, Take = modelFilter.Take };

            // Users holding this role see only users from their own store; a user without a store
            // gets no store restriction.
            if (_securityManager.CurrentUser.Roles.Contains(UserRoles.SearchDropDownFilterSameSite))
            {
                long? warehouseId = _securityManager.CurrentUser?.WarehouseId;
                if (warehouseId != null)
                {
                    searchFilter.WarehouseId = warehouseId.Value;
                }
            }
            
            // The search runs with whatever store restriction was set above.
            var users = await _userService.Search(searchFilter);
            // A second enumeration is avoided by reusing the result when it is already an array.
            UserModel[] models = users as UserModel[] ?? users.ToArray();
            // The first page replaces the list and later pages append, as in the other lookups.
            if (filter.Skip == 0)
            {
                Users = new ObservableRangeCollection<UserModel>(models);
            }
            else
            {
                Users.AddRange(models);
            }

            return models.Any();
        }

        /// <summary>
        /// Passes the chosen tab, the selected row's item and its target store; with no selected
        /// row both ids are null.
        /// </summary>
        private void ShowItemTransactionInfoDialog(ItemOverviewTabMenu selectedTab)
        {
            ViewParams["SelectedTab"] = selectedTab;
            ViewParams["ItemId"] = this.SelectedModel?.ItemId;
            ViewParams["WarehouseId"] = this.SelectedModel?.Model.WarehouseToId;
            ViewParams["ViewMode"] = ViewMode.Active;
            _navigationExplorer.ShowItemTransactionInfoDialog();
        }
        
        /// <summary>
        /// Pages the customer lookup, passing the lookup filter straight to the customer service.
        /// </summary>
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            var models = await _customerService.SearchCustomersByName(filter);

            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(models);
            }
            else
            {
                Customers.AddRange(models);
            }

            return models.Any();
        }
        
        /// <summary>
        /// Uses filter.Search directly as the pallet name, where the store lookups call
        /// GetNameFilter instead.
        /// </summary>
        private async Task<bool> SearchPallets(SearchFilterModel filter)
        {
            var modelFilter = new PalletFilter()
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take,
            };
            var models = await _palletService.Search(modelFilter);

            if (filter.Skip == 0)
            {
                Pallets = new ObservableRangeCollection<PalletListDto>(models);
            }
            else
            {
                Pallets.AddRange(models);
            }

            return models.Any();
        }
        
        /// <summary>
        /// Asks for a target file, then writes the service's workbook there; a cancelled dialog
        /// does nothing.
        /// </summary>
        private async Task ExportToExcel()
        {
            var saveFileDialog = new SaveFileDialog
            {
                DefaultExt = ".xlsb",
                Filter = "Excel Binary Workbook (*.xlsb)|*.xlsb",
                FileName = "TransferOrder.xlsb"
            };

            if (saveFileDialog.ShowDialog() == true)
            {
                // The export uses the current Filter as last applied, not any unapplied edits in
                // the filter fields.
                await using var stream = await _service.GenerateExcel(Filter);
                // Writes the generated stream to the chosen path and opens the file.
                await _excelHelper.SaveToFileAndOpen(stream, saveFileDialog.FileName);
            }
        }

        #endregion
    }
