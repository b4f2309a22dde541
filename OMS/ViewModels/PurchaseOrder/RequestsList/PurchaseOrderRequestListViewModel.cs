/*
 * Runs the purchase order request list screen. It copies the on-screen filter controls (item,
 * numbers, date ranges, customer, brands, categories, item classes, warehouse, vendor chips,
 * source types, user, department, and either the status chips or the drop-ship bucket) into a
 * PurchaseOrderRequestFilter. The base list then loads matching rows, and vendor chips, totals and
 * counters are reloaded alongside them. InitializeInternal has to run first, because it builds the
 * status chips, the filter, the column picker and the message subscriptions. RefreshDataInternal
 * reloads company settings on external refreshes, applies the search parameters, rebuilds the
 * vendor chips and then loads rows. Ticked rows drive the create, link, delete and remove-vendor
 * actions, which check the selection and pass a model to child panels through ViewParams.
 */
using System.Collections.ObjectModel;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Extensions;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Item;
using OMS.Models.Shared.Filter.PurchaseOrder;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Vendor;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Remote.Services.User;
using OMS.Remote.Services.VendorItems;
using OMS.Resources;
using OMS.Schedule.Production.Models;
using OMS.Schedule.Production.Services;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionRequestPanel;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Managers;
using OMS.ViewModels.PurchaseOrder.Edit.ActionsManager;
using OMS.ViewModels.PurchaseOrder.Models;
using OMS.ViewModels.PurchaseOrder.Panels;
using OMS.ViewModels.UnitOfMeasure;
using OMS.ViewModels.Vendor;

namespace OMS.ViewModels.PurchaseOrder.RequestsList;
using Dictionary = OMS.Resources.Dictionary;
using Models = global::OMS.Models;

/// <summary>
/// Purchase order request list view model.
/// </summary>
public partial class PurchaseOrderRequestListViewModel : ListViewModel<PurchaseOrderRequestListItemModel, PurchaseOrderRequestFilter, PurchaseOrderRequestListItemViewModel>,
    IListViewModelWithStatuses, ISelectableBaseViewModel
{
    #region Services

    /// <summary>
    /// Each service below is assigned once in the constructor and then shared by the search, load
    /// and action methods. Nothing here replaces them later.
    /// </summary>
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly UserSettings _userSettings;
    private readonly PurchaseOrderRequestService _purchaseOrderRequestService;
    private readonly PurchaseOrderService _purchaseOrderService;
    private readonly CustomerService _customerService;
    private readonly VendorService _vendorService;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly ITransactionNavigationHelper _transactionPanelNavigationHelper;
    private readonly BrandService _brandService;
    private readonly CategoryService _categoryService;
    private readonly WarehouseService _warehouseService;
    private readonly SecurityManager _securityManager;
    private readonly UserService _userService;
    private readonly DepartmentService _departmentService;
    private readonly ItemClassService _itemClassService;
    private readonly ItemService _itemService;
    private readonly MessageDialog _messageDialog;

    #endregion

    /// <summary>
    /// The filter backing fields that follow only hold what the controls show. None of them reaches
    /// the server until ApplySearchParams copies it into Filter.
    /// </summary>
    private string _sourceNumber;
    private ObservableRangeCollection<CustomerShortDto> _customers;
    private CustomerShortDto _selectedCustomer;
    private DateRange _dateRange;
    private DateRange _poDateRange;
    private string _requestNumber;
    private ObservableCollection<Models.Shared.Dictionaries.Brand.BrandDto> _brands;
    private ObservableCollection<Models.Shared.Dictionaries.Brand.BrandDto> _selectedBrands;
    private ObservableCollection<Models.Shared.Base.NameDescriptionDto> _categories;
    private ObservableCollection<Models.Shared.Base.NameDescriptionDto> _selectedCategories;
    private ObservableRangeCollection<Models.Shared.Warehouse.WarehouseShortDto> _warehouses;
    private Models.Shared.Warehouse.WarehouseShortDto _selectedWarehouse;
    private string _assignedVendor;
    private bool _groupByItem;
    private ObservableRangeCollection<VendorListDto> _vendors;
    private VendorListDto _selectedPreferredVendor;
    private long _requestCount;
    /// <summary>
    /// Vendor chips are rebuilt by UpdateVendorsInfo on every refresh. Their Selected flags become
    /// Filter.VendorIds, and the counter on each chip comes from the server's vendor info.
    /// </summary>
    private ObservableRangeCollection<SelectableViewModel<PurchaseOrderRequestVendorInfoDto>> _vendorFilterModels;
    private bool _isDropShip;
    /// <summary>
    /// Read only by ClearFilter. While this is false, a cleared filter keeps the current
    /// SelectedUser, including the user prefilled for the User role in InitializeInternal.
    /// </summary>
    private bool _canViewOtherUsersOnPurchaseOrder;
    /// <summary>
    /// Read only by ClearFilter. While this is false, a cleared filter keeps the current
    /// SelectedWarehouse, such as the default store prefilled for the PaintStore role.
    /// </summary>
    private bool _сanViewOtherStoresOnThePoRequests;
    private long _dropShipRequestCount;
    private long _nonDropShipRequestCount;
    /// <summary>
    /// True when every row in Items is ticked. CheckSelectAll recomputes it, and ClearFilter and
    /// DeletePoRequests reset it to false.
    /// </summary>
    private bool _selectAll;
    private bool _showRequestBillOfMaterialsPanel;
    /// <summary>
    /// Starts true. ApplySearchParams sets it to false when grouping by item forces a customer sort
    /// order to be dropped.
    /// </summary>
    private bool _isSorted = true;
    /// <summary>
    /// The parent is read through this wrapper's Target. ParentViewModel therefore returns null
    /// when the field is unset or the target is gone, and callers such as ShowQuickView check for
    /// that.
    /// </summary>
    private WeakReferenceEx<PurchaseOrdersAndRequestsListViewModel> _parentViewModel;
    /// <summary>
    /// CheckBeforeProcessing falls back to this row when no checkbox is ticked.
    /// ShowItemTransactionInfoDialog reads its item and warehouse.
    /// </summary>
    private PurchaseOrderRequestListItemViewModel _selectedItem;
    /// <summary>
    /// Holds options of two kinds. Some carry a BusinessObjectType source type and the rest a
    /// PurchaseOrderRequestType. ApplySearchParams splits them into Filter.SourceTypes and
    /// Filter.RequestTypes.
    /// </summary>
    private ObservableRangeCollection<SourceTypeFilterOption> _selectedSourceTypes;
    private ObservableRangeCollection<UserModel> _users;
    private UserModel _selectedUser;
    private string _description;
    private string _manufacturerPartNumber;
    private ObservableRangeCollection<Models.Shared.Base.NameDto> _departments;
    private Models.Shared.Base.NameDto _selectedDepartment;
    private ObservableRangeCollection<Models.Shared.Base.NameDescriptionDto> _itemClasses;
    private ObservableRangeCollection<Models.Shared.Base.NameDescriptionDto> _selectedItemClasses;
    /// <summary>
    /// TotalQty and TotalAmount come from LoadTotals in RefreshCounters, for the filter currently
    /// applied.
    /// </summary>
    private decimal _totalQty;
    private decimal _totalAmount;
    private string _customerPO;
    /// <summary>
    /// When true, ApplySearchParams sends every status in AvailableStatuses, whichever chips are
    /// ticked. InitStatuses, ClearFilter and CheckSelection set it.
    /// </summary>
    private bool _allStatusesSelected;
    private ObservableCollection<StatusViewModel<PurchaseOrderMethod>> _availableStatuses;

    /// <summary>
    /// Initializes a new instance of the <see cref="PurchaseOrderRequestListViewModel"/> class.
    /// </summary>
    public PurchaseOrderRequestListViewModel(
        ViewParams viewParams,
        PurchaseOrderRequestService service,
        NavigationExplorer navigationExplorer,
        NavigationManager navigationManager,
        Messenger messenger,
        MessageDialog messageDialog,
        PurchaseOrderService purchaseOrderService,
        CustomerService customerService,
        VendorService vendorService,
        SearchItemViewModel searchItemViewModel,
        ITransactionNavigationHelper transactionNavigationHelper,
        BrandService brandService,
        CategoryService categoryService,
        PurchaseOrderActionsManagerPanelViewModel actionsManagerPanelViewModel,
        ColumnSelectorViewModel columnSelector,
        CreateProductionRequestPanelViewModel createProductionRequestPanelViewModel,
        WarehouseService warehouseService,
        SecurityManager securityManager,
        UserService userService,
        DepartmentService departmentService,
        ItemClassService itemClassService,
        ItemQuickViewDetailedPanelViewModel itemQuickViewDetailedPanel,
        LinkPORequestToPOPanelViewModel linkToPOPanelViewModel,
        ItemService itemService,
        CompanySettingsProvider companySettingsProvider,
        UserSettings userSettings)
        : base(viewParams, service, navigationManager, messenger)
    {
        // The actions manager panel is kept so the create flows can call Create on it.
        // InitializeInternal subscribes to its Saved event, and DestroyInternal unsubscribes and
        // destroys it.
        ActionsManagerPanel = actionsManagerPanelViewModel;
        _companySettingsProvider = companySettingsProvider;
        _userSettings = userSettings;
        _purchaseOrderRequestService = service;
        _messageDialog = messageDialog;
        _purchaseOrderService = purchaseOrderService;
        _customerService = customerService;
        _vendorService = vendorService;
        _navigationExplorer = navigationExplorer;
        _transactionPanelNavigationHelper = transactionNavigationHelper;
        _brandService = brandService;
        _categoryService = categoryService;
        _securityManager = securityManager;
        _userService = userService;
        _departmentService = departmentService;
        _itemClassService = itemClassService;
        SearchItemViewModel = searchItemViewModel;
        // Child panels get this view model as their parent so they can reach back into the list.
        // DestroyInternal clears that link again for the search item view model.
        SearchItemViewModel.ParentViewModel = this;
        SearchItemViewModel.IsNotNeedRefresh = true;
        CreateProductionRequestPanelViewModel = createProductionRequestPanelViewModel;
        _warehouseService = warehouseService;
        CreateProductionRequestPanelViewModel.ParentViewModel = this;
        ColumnSelector = columnSelector;
        // Starts empty, not null, so ApplySearchParams and UpdateVendorsInfo can enumerate the
        // chips before the first vendor load.
        _vendorFilterModels = new ObservableRangeCollection<SelectableViewModel<PurchaseOrderRequestVendorInfoDto>>();
        LinkToPOPanelViewModel = linkToPOPanelViewModel;
        _itemService = itemService;
        LinkToPOPanelViewModel.ParentViewModel = this;
        ItemQuickViewDetailedPanel = itemQuickViewDetailedPanel;
        // Starts empty so ApplySearchParams gets empty source and request type lists until
        // RestoreSourceTypeSelection or the user picks options.
        _selectedSourceTypes = new ObservableRangeCollection<SourceTypeFilterOption>();
        // SourceTypeOptions is filled here, once, before initialization.
        // RestoreSourceTypeSelection later matches saved values against these option instances, so
        // the options must exist first.
        InitSourceTypeOptions();
    }

    /// <summary>
    /// Gets a command that creates the Po draft.
    /// </summary>
    public SimpleAsyncDelegateCommand CreatePODraftCommand =>
        GetAsyncCommand(() => CreatePODraftCommand, CreatePODraft, CanCreatePo);

    /// <summary>
    /// Gets a query to search vendors by name.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand =>
        GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

    /// <summary>
    /// Gets a query to search customers by name.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand =>
        GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);

    /// <summary>
    /// Gets a query to search warehouses by name.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchWarehousesByNameCommand =>
        GetAsyncCommand(() => SearchWarehousesByNameCommand, SearchWarehousesByName);

    /// <summary>
    /// Gets a command that view the item stock.
    /// </summary>
    public DelegateCommand ViewItemStockCommand =>
        GetCommand(() => ViewItemStockCommand, ViewItemStock);

    /// <summary>
    /// Gets a command that creates the Po.
    /// </summary>
    public SimpleAsyncDelegateCommand CreatePOCommand =>
        GetAsyncCommand(() => CreatePOCommand, CreatePODraft, CanCreatePoSimple);

    /// <summary>
    /// Gets create po for each customer command.
    /// </summary>
    public SimpleAsyncDelegateCommand CreatePOForEachCustomerCommand =>
        GetAsyncCommand(() => CreatePOForEachCustomerCommand, CreatePOForEachCustomer, CanCreatePo);

    /// <summary>
    /// Gets link To purchase order command.
    /// </summary>
    public SimpleAsyncDelegateCommand LinkToPOCommand =>
        GetAsyncCommand(() => LinkToPOCommand, LinkToPO, CanLinkToPO);
    
    /// <summary>
    /// Gets show quick view command.
    /// </summary>
    public DelegateCommand ShowQuickViewCommand =>
        GetCommand(() => ShowQuickViewCommand, ShowQuickView);

    /// <summary>
    /// Gets delete purchase order requests command.
    /// </summary>
    public SimpleAsyncDelegateCommand DeletePoRequestsCommand =>
        GetAsyncCommand(() => DeletePoRequestsCommand, DeletePoRequests, CanDeletePoRequests);
    
    /// <summary>
    /// Gets remove preferred vendor command.
    /// </summary>
    public SimpleAsyncDelegateCommand RemovePreferredVendorCommand =>
        GetAsyncCommand(() => RemovePreferredVendorCommand, RemovePreferredVendor, CanRemovePreferredVendor);

    /// <summary>
    /// Gets bulk delete purchase order requests command.
    /// </summary>
    public SimpleAsyncDelegateCommand BulkDeletePoRequestsCommand =>
        GetAsyncCommand(() => BulkDeletePoRequestsCommand, BulkDeletePoRequests);

    /// <summary>
    /// Gets view vendor cost history command.
    /// </summary>
    public DelegateCommand ViewVendorCostHistoryCommand =>
        GetCommand(() => ViewVendorCostHistoryCommand, ViewItemPriceHistory);

    /// <summary>
    /// Gets create production request command.
    /// </summary>
    public DelegateCommand CreateProductionRequestCommand =>
        GetCommand(() => CreateProductionRequestCommand, CreateProductionRequest);

    /// <summary>
    /// Gets search users by name command.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchUsersByNameCommand =>
        GetAsyncCommand(() => SearchUsersByNameCommand, SearchUsersByName);

    /// <summary>
    /// Gets search departments by name command.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchDepartmentsByNameCommand =>
        GetAsyncCommand(() => SearchDepartmentsByNameCommand, SearchDepartmentsByName);

    /// <summary>
    /// Gets open item quick view command.
    /// </summary>
    public DelegateCommand OpenItemQuickViewCommand =>
        GetCommand(() => OpenItemQuickViewCommand, OpenItemQuickView);

    /// <summary>
    /// Gets show request bill of materials command.
    /// </summary>
    public AsyncDelegateCommand<PurchaseOrderRequestListItemViewModel> ShowRequestBillOfMaterailsCommand =>
        GetAsyncCommand(() => ShowRequestBillOfMaterailsCommand, ShowRequestBillOfMaterialsAsync);

    /// <summary>
    /// Gets show item transaction information dialog command.
    /// </summary>
    public DelegateCommand ShowItemTransactionInfoDialogCommand =>
        GetCommand(() => ShowItemTransactionInfoDialogCommand, ShowItemTransactionInfoDialog);
    
    /// <summary>
    /// Gets the create production request panel view model.
    /// </summary>
    public CreateProductionRequestPanelViewModel CreateProductionRequestPanelViewModel { get; private set; }
    
    /// <summary>
    /// Gets the actions manager panel.
    /// </summary>
    public PurchaseOrderActionsManagerPanelViewModel ActionsManagerPanel { get; private set; }
    
    /// <summary>
    /// Gets the link to p o panel view model.
    /// </summary>
    public LinkPORequestToPOPanelViewModel LinkToPOPanelViewModel { get; private set; }

    /// <summary>
    /// Gets or sets the purchase orders and requests list view model.
    /// </summary>
    public PurchaseOrdersAndRequestsListViewModel ParentViewModel
    {
        // Returns null when no parent was ever set or when the wrapper's target is gone.
        // ViewItemStock and ViewItemPriceHistory dereference it directly, so they need a parent to
        // be present.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<PurchaseOrdersAndRequestsListViewModel>(value);
    }

    /// <summary>
    /// Gets a value indicating whether select all.
    /// </summary>
    public bool SelectAll => _selectAll;

    /// <summary>
    /// Gets a value indicating whether sorted.
    /// </summary>
    public bool IsSorted
    {
        get => _isSorted;
        set
        {
            // ApplySearchParams writes this when it drops a customer sort under item grouping. The
            // grid binds to it through the raised notification.
            _isSorted = value;
            RaisePropertyChanged(() => IsSorted);
        }
    }

    /// <summary>
    /// Gets a value indicating whether dropship.
    /// </summary>
    public bool IsDropShip => _isDropShip;

    /// <summary>
    /// Gets the vendor filters back value.
    /// </summary>
    public ObservableRangeCollection<SelectableViewModel<PurchaseOrderRequestVendorInfoDto>> VendorFilterModels
    {
        // The setter replaces the whole collection. UpdateVendorsInfo depends on this, handing in
        // a fresh collection on every refresh instead of editing the old one.
        get => _vendorFilterModels;
        set
        {
            _vendorFilterModels = value;
            RaisePropertyChanged(() => VendorFilterModels);
        }
    }
    
    /// <summary>
    /// Gets the source number.
    /// </summary>
    public string SourceNumber
    {
        // This and the similar text, date and selection properties below only store the value and
        // notify the view. The server query changes on the next ApplySearchParams, not on
        // assignment.
        get => _sourceNumber;
        set
        {
            _sourceNumber = value;
            RaisePropertyChanged(() => SourceNumber);
        }
    }
    
    /// <summary>
    /// Gets the description.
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
    /// Gets the manufacturer part number.
    /// </summary>
    public string ManufacturerPartNumber
    {
        get => _manufacturerPartNumber;
        set
        {
            _manufacturerPartNumber = value;
            RaisePropertyChanged(() => ManufacturerPartNumber);
        }
    }
    
    /// <summary>
    /// Gets the departments.
    /// </summary>
    public ObservableRangeCollection<Models.Shared.Base.NameDto> Departments
    {
        get => _departments;
        set
        {
            _departments = value;
            RaisePropertyChanged(() => Departments);
        }
    }

    /// <summary>
    /// Gets the selected department.
    /// </summary>
    public Models.Shared.Base.NameDto SelectedDepartment
    {
        get => _selectedDepartment;
        set
        {
            _selectedDepartment = value;
            RaisePropertyChanged(() => SelectedDepartment);
        }
    }

    /// <summary>
    /// Gets the item classes.
    /// </summary>
    public ObservableRangeCollection<Models.Shared.Base.NameDescriptionDto> ItemClasses
    {
        get => _itemClasses;
        set
        {
            _itemClasses = value;
            RaisePropertyChanged(() => ItemClasses);
        }
    }

    /// <summary>
    /// Gets the selected item classes.
    /// </summary>
    public ObservableRangeCollection<Models.Shared.Base.NameDescriptionDto> SelectedItemClasses
    {
        get => _selectedItemClasses;
        set
        {
            _selectedItemClasses = value;
            RaisePropertyChanged(() => SelectedItemClasses);
        }
    }

    /// <summary>
    /// Gets the selected source types.
    /// </summary>
    public ObservableRangeCollection<SourceTypeFilterOption> SelectedSourceTypes
    {
        get => _selectedSourceTypes;
        set
        {
            _selectedSourceTypes = value;
            RaisePropertyChanged(() => SelectedSourceTypes);
        }
    }

    /// <summary>
    /// Gets the source type options.
    /// </summary>
    public ObservableRangeCollection<SourceTypeFilterOption> SourceTypeOptions { get; } = new ObservableRangeCollection<SourceTypeFilterOption>();

    /// <summary>
    /// Gets the customers.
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
    /// Gets the selected customer.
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
    /// Gets the date range.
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
    /// Gets the PO date range.
    /// </summary>
    public DateRange PODateRange
    {
        get => _poDateRange;
        set
        {
            _poDateRange = value;
            RaisePropertyChanged(() => PODateRange);
        }
    }

    /// <summary>
    /// Gets the request number.
    /// </summary>
    public string RequestNumber
    {
        get => _requestNumber;
        set
        {
            _requestNumber = value;
            RaisePropertyChanged(() => RequestNumber);
        }
    }

    /// <summary>
    /// Gets the brands.
    /// </summary>
    public ObservableCollection<Models.Shared.Dictionaries.Brand.BrandDto> Brands
    {
        get => _brands;
        set
        {
            _brands = value;
            RaisePropertyChanged(() => Brands);
        }
    }

    /// <summary>
    /// Gets the selected brands.
    /// </summary>
    public ObservableCollection<Models.Shared.Dictionaries.Brand.BrandDto> SelectedBrands
    {
        get => _selectedBrands;
        set
        {
            _selectedBrands = value;
            RaisePropertyChanged(() => SelectedBrands);
        }
    }

    /// <summary>
    /// Gets the categories.
    /// </summary>
    public ObservableCollection<Models.Shared.Base.NameDescriptionDto> Categories
    {
        get => _categories;
        set
        {
            _categories = value;
            RaisePropertyChanged(() => Categories);
        }
    }

    /// <summary>
    /// Gets the selected categories.
    /// </summary>
    public ObservableCollection<Models.Shared.Base.NameDescriptionDto> SelectedCategories
    {
        get => _selectedCategories;
        set
        {
            _selectedCategories = value;
            RaisePropertyChanged(() => SelectedCategories);
        }
    }

    /// <summary>
    /// Gets the warehouses.
    /// </summary>
    public ObservableRangeCollection<Models.Shared.Warehouse.WarehouseShortDto> Warehouses
    {
        get => _warehouses;
        set
        {
            _warehouses = value;
            RaisePropertyChanged(() => Warehouses);
        }
    }

    /// <summary>
    /// Gets the selected warehouse.
    /// </summary>
    public Models.Shared.Warehouse.WarehouseShortDto SelectedWarehouse
    {
        get => _selectedWarehouse;
        set
        {
            _selectedWarehouse = value;
            RaisePropertyChanged(() => SelectedWarehouse);
        }
    }

    /// <summary>
    /// Gets the assigned vendor.
    /// </summary>
    public string AssignedVendor
    {
        get => _assignedVendor;
        set
        {
            _assignedVendor = value;
            RaisePropertyChanged(() => AssignedVendor);
        }
    }

    /// <summary>
    /// Gets a value indicating whether group by item.
    /// </summary>
    public bool GroupByItem => _groupByItem;

    /// <summary>
    /// Gets the vendors.
    /// </summary>
    public ObservableRangeCollection<VendorListDto> Vendors
    {
        get => _vendors;
        set
        {
            _vendors = value;
            RaisePropertyChanged(() => Vendors);
        }
    }

    /// <summary>
    /// Gets the selected preferred vendor.
    /// </summary>
    public VendorListDto SelectedPreferredVendor
    {
        get => _selectedPreferredVendor;
        set
        {
            _selectedPreferredVendor = value;
            RaisePropertyChanged(() => SelectedPreferredVendor);
        }
    }

    /// <summary>
    /// Gets a value indicating whether use list cost.
    /// </summary>
    public bool UseListCost { get; set; }

    /// <summary>
    /// Gets a value indicating whether use buckets.
    /// </summary>
    public bool UseBuckets { get; set; }
    
    /// <summary>
    /// Gets the message displayed when there are no items.
    /// </summary>
    public override string NoItemsMessage => Dictionary.l_purchaseOrderRequestsNotFound;

    /// <summary>
    /// Gets the request count.
    /// </summary>
    public long RequestCount
    {
        // Set from counters.All in RefreshCounters, and only when the counters call returns a
        // non-null result. Otherwise the previous value stays.
        get => _requestCount;
        set
        {
            _requestCount = value;
            RaisePropertyChanged(() => RequestCount);
        }
    }

    /// <summary>
    /// Gets the drop ship request count.
    /// </summary>
    public long DropShipRequestCount
    {
        // Set alongside RequestCount from the first counters call, which uses the status or bucket
        // filter the user has chosen.
        get => _dropShipRequestCount;
        set
        {
            _dropShipRequestCount = value;
            RaisePropertyChanged(() => DropShipRequestCount);
        }
    }

    /// <summary>
    /// Gets the non drop ship request count.
    /// </summary>
    public long NonDropShipRequestCount
    {
        get => _nonDropShipRequestCount;
        set
        {
            _nonDropShipRequestCount = value;
            RaisePropertyChanged(() => NonDropShipRequestCount);
        }
    }

    /// <summary>
    /// Gets the total qty.
    /// </summary>
    public decimal TotalQty
    {
        // Comes from LoadTotals for the applied filter. It is not summed from the rows on screen,
        // so it covers rows that are not yet loaded.
        get => _totalQty;
        set
        {
            _totalQty = value;
            RaisePropertyChanged(() => TotalQty);
        }
    }

    /// <summary>
    /// Gets the total amount.
    /// </summary>
    public decimal TotalAmount
    {
        get => _totalAmount;
        set
        {
            _totalAmount = value;
            RaisePropertyChanged(() => TotalAmount);
        }
    }

    /// <summary>
    /// Gets the show request bill of materials panel.
    /// </summary>
    public bool ShowRequestBillOfMaterialsPanel
    {
        // ShowRequestBillOfMaterialsAsync sets this to true before it loads the bill of materials
        // rows. Nothing shown here sets it back to false.
        get => _showRequestBillOfMaterialsPanel;
        set
        {
            _showRequestBillOfMaterialsPanel = value;
            RaisePropertyChanged(() => ShowRequestBillOfMaterialsPanel);
        }
    }

    /// <summary>
    /// Gets the request bill of materials.
    /// </summary>
    public ObservableRangeCollection<PurchaseOrderRequestBillOfMaterialDto> RequestBillOfMaterials { get; } = new();

    /// <summary>
    /// Gets search item view model.
    /// </summary>
    public SearchItemViewModel SearchItemViewModel { get; }

    /// <summary>
    /// Gets a value indicating whether use brands.
    /// </summary>
    public bool UseBrands { get; set; }

    /// <summary>
    /// Gets a value indicating whether categories.
    /// </summary>
    public bool UseCategories { get; set; }

    /// <summary>
    /// Gets the selected item.
    /// </summary>
    public PurchaseOrderRequestListItemViewModel SelectedItem => _selectedItem;
    
    /// <summary>
    /// Gets a value indicating whether show customer display name.
    /// </summary>
    public bool ShowCustomerDisplayName { get; set; }
    
    /// <summary>
    /// Gets the users.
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
    /// Gets the selected user.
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
    /// Gets the customer PO.
    /// </summary>
    public string CustomerPO
    {
        get => _customerPO;
        set
        {
            _customerPO = value;
            RaisePropertyChanged(() => CustomerPO);
        }
    }

    /// <summary>
    /// Gets the item quick view detailed panel.
    /// </summary>
    public ItemQuickViewDetailedPanelViewModel ItemQuickViewDetailedPanel { get; private set; }

    /// <summary>
    /// Checks select all.
    /// </summary>
    public void CheckSelectAll()
    {
        // Enumerable.All returns true for an empty sequence, so an empty list reports SelectAll as
        // true. Example: three rows with two ticked gives false, and ticking the third gives true.
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
        // Makes commands whose can-execute depends on ticked rows, such as CanCreatePo,
        // CanLinkToPO and CanDeletePoRequests, evaluate again.
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Builds seven options in a fixed order. Five business object types set only SourceType, and
    /// the two request types set only RequestType, so each option carries exactly one of the two
    /// values.
    /// </summary>
    private void InitSourceTypeOptions()
    {
        foreach (BusinessObjectType sourceType in
                 new[]
                 {
                     BusinessObjectType.SaleOrder, BusinessObjectType.AssemblyOrder, BusinessObjectType.BorrowedItemsOrder,
                     BusinessObjectType.Item, BusinessObjectType.Invoice
                 })
        {
            SourceTypeOptions.Add(new SourceTypeFilterOption
            {
                Display = GetOptionDisplay(sourceType),
                SourceType = sourceType
            });
        }

        foreach (PurchaseOrderRequestType requestType in
                 new[] { PurchaseOrderRequestType.Replenishment, PurchaseOrderRequestType.Production })
        {
            SourceTypeOptions.Add(new SourceTypeFilterOption
            {
                Display = GetOptionDisplay(requestType),
                RequestType = requestType
            });
        }
    }

    /// <summary>
    /// Uses the name from AttributeHelper when it is non-empty. Otherwise it falls back to the enum
    /// description, so every option gets some display text.
    /// </summary>
    private string GetOptionDisplay(Enum value)
    {
        string displayName = AttributeHelper.GetName(value);
        if (!string.IsNullOrEmpty(displayName))
        {
            return displayName;
        }

        return value.GetEnumDescription();
    }

    private void RestoreSourceTypeSelection()
    {
        // A null saved list counts as empty. Values are stored as ints because ApplySearchParams
        // writes them that way.
        IList<int> savedSourceTypes = _userSettings.PoRequestSourceTypes ?? new List<int>();
        IList<int> savedRequestTypes = _userSettings.PoRequestRequestTypes ?? new List<int>();

        // With nothing saved, the current selection (empty since the constructor) is left as it is
        // instead of being replaced.
        if (savedSourceTypes.Count == 0 && savedRequestTypes.Count == 0)
        {
            return;
        }

        // An option is picked when its own kind of value is in the matching saved list. Example:
        // saved source types contain the int of SaleOrder and saved request types the int of
        // Production, so those two options are selected and the other five are not.
        var selectedOptions = SourceTypeOptions
            .Where(option =>
                (option.SourceType.HasValue && savedSourceTypes.Contains((int)option.SourceType.Value)) ||
                (option.RequestType.HasValue && savedRequestTypes.Contains((int)option.RequestType.Value)))
            .ToList();

        SelectedSourceTypes = new ObservableRangeCollection<SourceTypeFilterOption>(selectedOptions);
    }

    /// <summary>
    /// Sets the settings.
    /// </summary>
    public async Task SetSettings()
    {
        // Reads the company settings that decide list cost, bucket tabs, brand and category use,
        // customer display names and grouping by item.
        CompanySettingsDto settings = await _companySettingsProvider.Get();
        Filter.UseListCost = settings.UseListCostAsThePOPriceByDefault;
        UseBuckets = settings.ShowBucketsAsTabs;
        // The same value is kept on the view model because ApplySearchParams copies UseListCost
        // into Filter on every apply and would otherwise overwrite what was set on Filter here.
        UseListCost = settings.UseListCostAsThePOPriceByDefault;
        UseBrands = settings.VendorUseBrands;
        Filter.UseListCost = settings.UseListCostAsThePOPriceByDefault;
        RaisePropertyChanged(() => UseBrands);
        UseCategories = settings.VendorUseCategories;
        RaisePropertyChanged(() => UseCategories);
        ShowCustomerDisplayName = settings.ShowCustomerDisplayNameOnOrders;
        RaisePropertyChanged(() => ShowCustomerDisplayName);
        
        IList<Models.Shared.Dictionaries.ItemClass.ItemClassDto> itemClasses;
        
        // Brands are loaded only when the company uses them. Otherwise Brands keeps its earlier
        // value, null on first load, and the Brand column is hidden through ShowBrandColumn.
        if (UseBrands)
        {
            IList<Models.Shared.Dictionaries.Brand.BrandDto> brands = await _brandService.GetAll();
            Brands = new ObservableCollection<Models.Shared.Dictionaries.Brand.BrandDto>(brands);
        }

        if (UseCategories)
        {
            IList<CategoryDto> categories = await _categoryService.GetAll();
            Categories = new ObservableCollection<Models.Shared.Base.NameDescriptionDto>(categories);
        }

        // Item classes are loaded on every call, whatever the company settings say.
        itemClasses = await _itemClassService.GetAll();
        ItemClasses = new ObservableRangeCollection<Models.Shared.Base.NameDescriptionDto>(itemClasses);

        // Set through the field and then announced. ApplySearchParams passes it to
        // Filter.GroupByItem, where it can also clear a customer sort.
        _groupByItem = settings.GroupPurchaseOrderRequestsByItem;
        RaisePropertyChanged(() => GroupByItem);
    }

    protected override async Task RefreshDataInternal(bool externalRefresh = false)
    {
        // Settings are reloaded only on external refreshes, so ordinary filter refreshes skip the
        // company settings and dictionary calls.
        if (externalRefresh)
        {
            await SetSettings();
        }

        // Has to run before UpdateVendorsInfo, because LoadVendorInfo is queried with Filter and
        // would otherwise see the previous filter values.
        ApplySearchParams();

        Wait(true);
        
        // Vendor chips are rebuilt before the rows load. The vendor counts then match the same
        // filter the rows use.
        await UpdateVendorsInfo();
        
        await base.RefreshDataInternal(externalRefresh);
        
        // Applies the column visibility again after the load. Some columns depend on settings that
        // SetSettings may have just changed.
        ColumnSelector.Refresh();
        
        Wait(false);
    }

    public Task RefreshRequestCounters()
    {
        // The filter is applied first so the counters match the controls. RefreshCounters then
        // runs unawaited, and the returned task completes at once without waiting for the counts.
        ApplySearchParams();
        RefreshCounters().Forget();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Views the item stock.
    /// </summary>
    private void ViewItemStock(PurchaseOrderRequestListItemViewModel orderItem)
    {
        // Opens the parent's item stock panel on the Overview tab for the row's item, unit of
        // measure and warehouse. A null row leaves every field null.
        ItemStockPanelInputParams parameters = new ItemStockPanelInputParams
        {
            ItemId = orderItem?.ItemId,
            ItemName = orderItem?.ItemName,
            ItemDescription = orderItem?.Description,
            UnitOfMeasureId = orderItem?.UnitOfMeasureId,
            SelectedTab = ItemStockPanelTab.Overview,
            WarehouserId = orderItem?.Warehouse?.Id
        };

        ParentViewModel.ItemStockDetailedViewModel.Show(parameters);
    }

    private async Task<bool> UpdateVendorsInfo()
    {
        // Remembers which vendor ids are ticked now, so the ticks survive the rebuild below.
        var currentVendorIds = VendorFilterModels
            .Where(x => x.Selected && x.Value.Id.HasValue).Select(x => x.Value.Id.Value).ToList();
        // Loads vendor info for the filter that is applied now, so chip counters reflect the
        // current filter.
        IList<PurchaseOrderRequestVendorInfoDto> vendorInfo = await _purchaseOrderRequestService.LoadVendorInfo(Filter);
        List<SelectableViewModel<PurchaseOrderRequestVendorInfoDto>> vendorInfoItems = new List<SelectableViewModel<PurchaseOrderRequestVendorInfoDto>>();
        foreach (PurchaseOrderRequestVendorInfoDto info in vendorInfo)
        {
            var current = DependencyLocatorBase.DependencyContainer.Resolve<SelectableViewModel<PurchaseOrderRequestVendorInfoDto>>();
            current.ParentViewModel = this;
            current.Value = info;
            current.Counter = info.Count;
            // A vendor stays ticked only when it is still returned. Example: vendors 5 and 9 were
            // ticked, and the server now returns 5 and 7, so 5 is ticked, 7 is not, and 9 drops
            // out of Filter.VendorIds on the next apply.
            current.SetSelectionInternal(currentVendorIds.Contains(info.Id.Value));
            vendorInfoItems.Add(current);
        }

        // Replaces the collection through the property, which raises the change notification the
        // view binds to.
        VendorFilterModels = new ObservableRangeCollection<SelectableViewModel<PurchaseOrderRequestVendorInfoDto>>(vendorInfoItems);
        
        return true;
    }

    protected override async Task<bool> InitializeInternal()
    {
        // Child panels are initialized before events and statuses are attached, so they are ready
        // when the first refresh calls into them.
        await ActionsManagerPanel.Initialize();
        await ItemQuickViewDetailedPanel.Initialize();
        AttachEvents();
        // Status chips must exist before the first ApplySearchParams, which reads
        // AvailableStatuses when buckets are off.
        InitStatuses();

        CanLoad = true;

        // A fresh filter for this list. Later settings and search parameters are written onto this
        // instance.
        Filter = new PurchaseOrderRequestFilter();

        // A missing role list counts as not having the role, for both checks.
        bool prefillUserStore = _securityManager.CurrentUser.Roles?.Contains(UserRoles.PaintStore) ?? false;
        bool isUser = _securityManager.CurrentUser.Roles?.Contains(UserRoles.User) ?? false;
        
        if (isUser)
        {
            // set current manager selected
            long userId = _securityManager.CurrentUser.Id!.Value;
            UserModel user = await _userService.Get(userId);
            SelectedUser = user;
        }

        // Pre-fills source number, request dates and the default PO date range. It runs before the
        // saved source type selection is restored.
        InitFilterParams();
        RestoreSourceTypeSelection();

        await InitColumnPicker();

        // New requests from elsewhere trigger a full reload instead of inserting the passed
        // models, and requests linked to a PO reload the list too.
        Messenger.Register<IList<PurchaseOrderRequestListItemModel>>(EventMessageTypes.CreatedPORequests, AddNewPurchaseOrderRequests, this);
        Messenger.Register<IList<PurchaseOrderRequestListItemViewModel>>(EventMessageTypes.PORequestsLinkedToPO, RemoveRequests, this);
        // Every save in the actions manager panel reloads the list. DestroyInternal removes this
        // handler before destroying the panel.
        ActionsManagerPanel.Saved.Add(ActionsManagerPanel_Saved);

        if (prefillUserStore)
        {
            Models.Shared.Warehouse.WarehouseDto defaultWarehouse = await _warehouseService.GetDefaultByUser();
            if (defaultWarehouse != null)
            {
                // Builds the short warehouse object the selector binds to from the full default
                // warehouse. The field is assigned directly, so the change is announced by hand.
                _selectedWarehouse = new Models.Shared.Warehouse.WarehouseShortDto
                {
                    Id = defaultWarehouse.Id,
                    Name = defaultWarehouse.Name,
                    ExtendedName = defaultWarehouse.ExtendedName,
                    BusinessObjectId = defaultWarehouse.BusinessObjectId,
                    BusinessObjectType = defaultWarehouse.BusinessObjectType
                };

                RaisePropertyChanged(() => SelectedWarehouse);
            }
        }
        
        ColumnSelector.Refresh();
        
        return true;
    }

    protected override async Task RefreshCounters()
    {
        // Base counters load first, then the totals and this list's own counters, all with the
        // same Filter.
        await base.RefreshCounters();
        
        PurchaseOrderRequestTotalsDto totals = await _purchaseOrderRequestService.LoadTotals(Filter);
        TotalQty = totals.TotalQty;
        TotalAmount = totals.TotalAmount;

        // The first counters call uses the current method filter. Its totals feed RequestCount and
        // the drop-ship split shown in the buckets.
        PurchaseRequestsCountersDto counters = await _purchaseOrderRequestService.LoadCounters(Filter);
        if (counters != null)
        {
            RequestCount = counters.All;
            DropShipRequestCount = counters.DropShip;
            NonDropShipRequestCount = counters.NonDropShip;
        }
        
        // Methods is emptied for the second call, so the status chip counts ignore the user's own
        // status choice, then restored. Example: only DropShip is ticked, yet the BuyAction chip
        // still shows its non-drop-ship count.
        IList<PurchaseOrderMethod> statuses = Filter.Methods;
        Filter.Methods = new List<PurchaseOrderMethod>();
        counters = await _purchaseOrderRequestService.LoadCounters(Filter);
        MapCounter(counters);
        Filter.Methods = statuses;
    }

    /// <summary>
    /// Each model gets its own item view model from the container, with this list as its parent.
    /// ToList materializes the sequence so each row is resolved only once.
    /// </summary>
    protected override IEnumerable<PurchaseOrderRequestListItemViewModel> MapSearchResultToItems(IEnumerable<PurchaseOrderRequestListItemModel> items) =>
        items.Select(item =>
        {
            PurchaseOrderRequestListItemViewModel viewModel = DependencyLocatorBase.Resolve<PurchaseOrderRequestListItemViewModel>();
            viewModel.SetModel(item);
            viewModel.Parent = this;
            return viewModel;
        }).ToList();

    protected override async Task<bool> InitColumnPicker()
    {
        // Nineteen columns are registered in display order. Most are always offered, and the rest
        // depend on a role or a company setting through showAction.
        var columns = new List<ColumnSelectorItemViewModel>();
        var columnModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        columnModel.Map("POR Number");
        columns.Add(columnModel);
        columnModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        columnModel.Map("Type");
        columns.Add(columnModel);
        columnModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        columnModel.Map("Source");
        columns.Add(columnModel);
        columnModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        columnModel.Map("Customer PO");
        columns.Add(columnModel);
        columnModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        columnModel.Map("Date");
        columns.Add(columnModel);
        columnModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        columnModel.Map("Vendor");
        columns.Add(columnModel);
        columnModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        columnModel.Map("Item Name");
        columns.Add(columnModel);
        columnModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        columnModel.Map("Description");
        columns.Add(columnModel);
        columnModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        columnModel.Map("Qty");
        columns.Add(columnModel);
        columnModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // Cost is offered only to users with cost edit access. The two amount columns below need
        // PurchaseOrderView instead.
        columnModel.Map("Cost", showAction: () => _securityManager.CurrentUser.Roles.Contains(UserRoles.PurchaseOrderCostEditAccess));
        columns.Add(columnModel);
        columnModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        columnModel.Map("Total Amount", showAction: () => _securityManager.CurrentUser.Roles.Contains(UserRoles.PurchaseOrderView));
        columns.Add(columnModel);
        columnModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        columnModel.Map("Incoming PO");
        columns.Add(columnModel);
        columnModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        columnModel.Map("Order Amount", showAction: () => _securityManager.CurrentUser.Roles.Contains(UserRoles.PurchaseOrderView));
        columns.Add(columnModel);
        columnModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        columnModel.Map("Customer");
        columns.Add(columnModel);
        columnModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        columnModel.Map("Purchase date");
        columns.Add(columnModel);
        columnModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        columnModel.Map("Created by");
        columns.Add(columnModel);
        columnModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        columnModel.Map("Store");
        columns.Add(columnModel);
        columnModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // These delegates read UseBrands and UseCategories at the time the selector calls them, so
        // values loaded later by SetSettings still apply.
        columnModel.Map("Brand", showAction: ShowBrandColumn);
        columns.Add(columnModel);
        columnModel = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        columnModel.Map("Category", showAction: ShowCategoryColumn);
        columns.Add(columnModel);

        // The key identifies this list to ColumnSelector.Init. It has to stay stable for the
        // column choices stored under it to be found.
        return await ColumnSelector.Init(columns, "PurchaseOrderRequests");
    }

    /// <summary>
    /// Applies the search params.
    /// </summary>
    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();
        // The item comes from the search item control, not from a field of this class.
        Filter.ItemId = SearchItemViewModel.SelectedItem?.Id;
        Filter.SourceNumber = SourceNumber;
        Filter.RequestNumber = RequestNumber;
        Filter.RequestDateFrom = DateRange?.StartDate;
        Filter.RequestDateTo = DateRange?.EndDate;
        Filter.PODateFrom = PODateRange?.StartDate;
        Filter.PODateTo = PODateRange?.EndDate;

        Filter.CustomerId = SelectedCustomer?.Id;
        // A null selection gives a null list, an empty one an empty list, and entries without an
        // Id are skipped.
        Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.ItemClassIds = SelectedItemClasses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.GroupByItem = GroupByItem;
        Filter.WarehouseId = SelectedWarehouse?.Id;
        // Only ticked vendor chips with an id are sent. Chips that UpdateVendorsInfo dropped are
        // no longer in the list.
        Filter.VendorIds = VendorFilterModels?.Where(x => x.Selected && x.Value.Id.HasValue).Select(x => x.Value.Id.Value).ToList();
        Filter.AssignedVendor = AssignedVendor;
        // Options that carry a source type go to SourceTypes, and those that carry a request type
        // go to RequestTypes. Because each option carries only one, nothing lands in both.
        Filter.SourceTypes = SelectedSourceTypes
            ?.Where(o => o.SourceType.HasValue)
            .Select(o => o.SourceType.Value)
            .ToList();
        Filter.RequestTypes = SelectedSourceTypes
            ?.Where(o => o.RequestType.HasValue)
            .Select(o => o.RequestType.Value)
            .ToList();
        
        // The chosen types are saved to user settings on every apply, so
        // RestoreSourceTypeSelection brings them back on the next initialization.
        _userSettings.PoRequestSourceTypes = Filter.SourceTypes?.Select(x => (int)x).ToList();
        _userSettings.PoRequestRequestTypes = Filter.RequestTypes?.Select(x => (int)x).ToList();

        Filter.UserId = SelectedUser?.Id;
        Filter.ManufacturerPartNumber = ManufacturerPartNumber;
        Filter.DepartmentId = SelectedDepartment?.Id;
        Filter.Description = Description;
        Filter.CustomerPO = CustomerPO;
        Filter.UseListCost = UseListCost;
        Filter.ShowCustomerDisplayName = ShowCustomerDisplayName;

        // With bucket tabs, the tab alone decides the method: drop ship when IsDropShip is set,
        // otherwise BuyAction. The status chips are then ignored.
        if (UseBuckets)
        {
            Filter.Methods = !IsDropShip ? new List<PurchaseOrderMethod> { PurchaseOrderMethod.BuyAction } : new List<PurchaseOrderMethod> { PurchaseOrderMethod.DropShip };
        }
        else
        {
            // Without buckets the status chips decide. When AllStatusesSelected is true every
            // status is sent. Example: two statuses with none ticked after ClearFilter still sends
            // both.
            Filter.Methods = AvailableStatuses
                .Where(x => AllStatusesSelected || x.Selected)
                .Select(x => x.Value).ToList();
        }
        Filter.ExcludeHidedFromPurchasing = false;

        // Rows grouped by item cannot be ordered by customer, so that sort is dropped and the sort
        // indicator is cleared.
        if (Filter.GroupByItem && Filter.OrderBy == "Customer")
        {
            Filter.OrderBy = null;
            IsSorted = false;
        }
    }

    /// <summary>
    /// Clears the filter.
    /// </summary>
    protected override async Task ClearFilter()
    {
        // Resets every filter control, then reloads. User and store are reset only when the
        // matching permission flag is set, so a prefilled user or store can stay.
        SearchItemViewModel.Clear();
        RequestNumber = null;
        SourceNumber = null;
        DateRange = null;
        // Cleared to null here, whereas InitFilterParams starts it with an end of today. After a
        // clear, PO dates are not limited.
        PODateRange = null;
        SelectedCustomer = null;
        SelectedBrands = new ObservableCollection<Models.Shared.Dictionaries.Brand.BrandDto>();
        SelectedCategories = new ObservableCollection<Models.Shared.Base.NameDescriptionDto>();
        SelectedItemClasses = new ObservableRangeCollection<Models.Shared.Base.NameDescriptionDto>();
        SelectedPreferredVendor = null;
        AssignedVendor = null;
        SelectedSourceTypes = new ObservableRangeCollection<SourceTypeFilterOption>();
        SelectedDepartment = null;
        Description = null;
        ManufacturerPartNumber = null;
        CustomerPO = null;
        
        _selectAll = false;
        RaisePropertyChanged(nameof(SelectAll), notifyDependencies: true);
        

        if (_canViewOtherUsersOnPurchaseOrder)
        {
            SelectedUser = null;
        }

        if (_сanViewOtherStoresOnThePoRequests)
        {
            SelectedWarehouse = null;
        }

        // All statuses count as selected while each chip is unticked. This is the same state
        // CheckSelection reports when none is ticked.
        _allStatusesSelected = true;
        RaisePropertyChanged(nameof(AllStatusesSelected), notifyDependencies: true);
        foreach (StatusViewModel<PurchaseOrderMethod> status in AvailableStatuses)
        {
            status.SetSelection(false);
        }

        foreach (SelectableViewModel<PurchaseOrderRequestVendorInfoDto> vendor in VendorFilterModels)
        {
            // Vendor ticks are cleared on the current chips. The refresh below rebuilds the chips
            // and keeps them unticked because none was selected.
            vendor.SetSelectionInternal(false);
        }

        await RefreshData();
    }

    protected override void DestroyInternal()
    {
        // Set first so CreatePODraft, which may still be awaiting, sees the list is gone and skips
        // its counter updates.
        IsDisposed = true;
        SearchItemViewModel.ParentViewModel = null;

        // Each panel is destroyed and then nulled. A second call skips these blocks, and the null
        // checks guard against panels that are already gone.
        if (ActionsManagerPanel != null)
        {
            ActionsManagerPanel.Saved.Remove(ActionsManagerPanel_Saved);
            ActionsManagerPanel.Destroy();
            ActionsManagerPanel = null;
        }

        if (CreateProductionRequestPanelViewModel != null)
        {
            CreateProductionRequestPanelViewModel.Destroy();
            CreateProductionRequestPanelViewModel = null;
        }

        if (ItemQuickViewDetailedPanel != null)
        {
            ItemQuickViewDetailedPanel.Destroy();
            ItemQuickViewDetailedPanel = null;
        }

        if (LinkToPOPanelViewModel != null)
        {
            LinkToPOPanelViewModel.Destroy();
            LinkToPOPanelViewModel = null;
        }
        
        base.DestroyInternal();
    }

    /// <inheritdoc/>
    protected override void InitFilterParams()
    {
        // Another view can hand over a filter under this key to open the list pre-filtered by
        // source number, request date range and request number.
        var filter = ViewParams.Get<PurchaseOrderRequestFilter>("InputFilterParams");
        if (filter != null)
        {
            _sourceNumber = filter.SourceNumber;
            _dateRange = new DateRange(filter.RequestDateFrom, filter.RequestDateTo);
            _requestNumber = filter.RequestNumber;
            // The fields were assigned directly, so the changes are announced together here.
            RaisePropertiesChanged();
        }

        // The start is left open and the end is the last second of today. Example: today at
        // midnight plus one day, minus one second, gives 23:59:59 today.
        _poDateRange = new DateRange(null, DateTime.Today.AddDays(1).AddSeconds(-1));
    }

    /// <summary>
    /// Creates the po draft.
    /// </summary>
    private async Task CreatePODraft()
    {
        bool skipTruckType;
        // Passing true allows requests with different vendors, except for drop ship. A null result
        // means a message was shown or the user declined.
        IList<PurchaseOrderRequestListItemViewModel> selectedRequests =
            CheckBeforeProcessing(true, out skipTruckType);
        
        if (selectedRequests == null)
        {
            return;
        }
        
        // Rows grouped by item can carry several request ids, so they are flattened and
        // de-duplicated before going to the server.
        long[] selectedRequestIds = 
            selectedRequests.SelectMany(x => x.RequestIds).Distinct().ToArray();
        (bool cancelled, bool groupByWarehouse) splitChoice =
            await ResolveReplacementPoSplitChoice(selectedRequestIds);
        // Cancelling the split dialog stops here, before anything is handed to the actions manager
        // panel.
        if (splitChoice.cancelled)
        {
            return;
        }

        // Method, delivery date and customer come from the first suitable row. Rows whose
        // Customers is null never count as single-customer, because a lifted null compared with 1
        // is false, and CustomerId falls back to 0 when no row qualifies.
        PurchaseOrderActionManagerInputModel model = new PurchaseOrderActionManagerInputModel
        {
            PoType = PurchaseOrderType.PurchaseOrder,
            PoMethod = selectedRequests[0].IsDropShip ? PurchaseOrderMethod.DropShip : PurchaseOrderMethod.BuyAction,
            PoRequestIds = selectedRequestIds,
            ReplacementPoSplitByWarehouse = splitChoice.groupByWarehouse,
            SellingItemId = selectedRequests.FirstOrDefault(x => x.ItemId.HasValue)?.ItemId,
            CustomerId = selectedRequests.FirstOrDefault(x => x.Sources.Any() && x.Customers?.Count <= 1)?.Sources.First().Id ?? 0,
            PurchaseType = PurchaseOrderPriceType.List,
            TruckTypeId = skipTruckType ? null : selectedRequests.FirstOrDefault(x=>x.TruckTypeId.HasValue)?.TruckTypeId,
            DeliveryDate = _userSettings.UsePromisedDateForPurchaseOrder ?
                selectedRequests[0].PromisedDate : selectedRequests[0].Date
        };

        // The actions manager panel reads this model under the shared key, so it must be added
        // before Create is called.
        ViewParams.Add(ParameterNames.PurchaseOrderActionManagerModel, model);

        // Null means the panel was cancelled and the list is left as it is. An empty result
        // reloads the list but sends no messages.
        IList<PurchaseOrderListItemModel> createdEntities = await ActionsManagerPanel.Create();
        if (createdEntities == null)
        {
            return;
        }

        await RefreshData();

        if (createdEntities.Count == 0)
        {
            return;
        }

        // Other views learn about the created orders through these messages. The second one
        // carries the same list under a separate event type.
        Messenger.Send(createdEntities, EventMessageTypes.CreatedPOList);
        Messenger.Send<IList<PurchaseOrderListItemModel>>(EventMessageTypes.CreatedFromRequestsDraftPurchaseOrders, createdEntities);
        // The list can be destroyed during the awaits above. Counters and the follow-up message
        // are then skipped.
        if (!IsDisposed)
        {
            totalCount -= createdEntities.Select(x => x.RequestIds).Distinct().Count();
            RefreshCounters().Forget();
            Messenger.Send(EventMessageTypes.CreatePoFromRequests);
        }
    }

    /// <summary>
    /// Creates the po for each customer.
    /// </summary>
    private async Task CreatePOForEachCustomer()
    {
        bool skipTruckType;
        // Passing false rejects a selection with different vendors outright instead of allowing it
        // as a draft.
        IList<PurchaseOrderRequestListItemViewModel> selectedRequests =
            CheckBeforeProcessing(false, out skipTruckType);
        if (selectedRequests == null)
        {
            return;
        }

        List<PurchaseOrderListItemModel> createdEntities = new List<PurchaseOrderListItemModel>();
        // Rows are grouped by their first customer's name with white characters removed. Rows with
        // no customers form their own group.
        foreach (var poRequests in selectedRequests.GroupBy(x =>
                 x.Customers?.FirstOrDefault()?.Name?.RemoveWhiteCharacters()))
        {
            string firstCustomerName = poRequests.Key;
            // Each group's requests are gathered again from the whole selection by comparing
            // stripped names with the group's name. Rows that have more than one customer do not
            // match. When no row matches, newPORequests is empty and indexing [0] throws.
            var newPORequests = selectedRequests.Where(x =>
                (x.Customers?.Count ?? 0) <= 1
                && x.Customers?.FirstOrDefault()?.Name?.RemoveWhiteCharacters() == firstCustomerName).ToList();

            long[] selectedRequestIds =
                newPORequests.SelectMany(x => x.RequestIds).Distinct().ToArray();
            
            // Each customer group gets its own order with GroupByCustomer set. Unlike the draft
            // flow, there is no split dialog and no delivery date.
            PurchaseOrderActionManagerInputModel model = new PurchaseOrderActionManagerInputModel
            {
                PoType = PurchaseOrderType.PurchaseOrder,
                PoMethod = newPORequests[0].IsDropShip
                    ? PurchaseOrderMethod.DropShip
                    : PurchaseOrderMethod.BuyAction,
                PoRequestIds = selectedRequestIds,
                SellingItemId = newPORequests.FirstOrDefault(x => x.ItemId.HasValue)?.ItemId,
                CustomerId = newPORequests.FirstOrDefault(x => x.Sources.Any())?.Sources.First().Id ?? 0,
                GroupByCustomer = true,
                PurchaseType = PurchaseOrderPriceType.List,
                TruckTypeId = skipTruckType ? null : newPORequests.FirstOrDefault(x=>x.TruckTypeId.HasValue)?.TruckTypeId
            };

            // The model for this group is placed under the same key before each Create call, so
            // the panel reads the current group's model.
            ViewParams.Add(ParameterNames.PurchaseOrderActionManagerModel, model);

            IList<PurchaseOrderListItemModel> newCreatedEntities = await ActionsManagerPanel.Create();
            // A cancelled group is skipped and the loop goes on with the remaining customers.
            if (newCreatedEntities == null)
            {
                continue;
            }

            createdEntities.AddRange(newCreatedEntities);
        }

        // The list reloads once after all groups, not after each order.
        await RefreshData();

        if (createdEntities.Count == 0)
        {
            return;
        }

        Messenger.Send(createdEntities, EventMessageTypes.CreatedPOList);
        Messenger.Send<IList<PurchaseOrderListItemModel>>(EventMessageTypes.CreatedFromRequestsDraftPurchaseOrders, createdEntities);
        // Lowered from the created orders before the counters reload. FormattedTotalCount shows
        // the new value once it is announced.
        totalCount -= createdEntities.Select(x => x.RequestIds).Distinct().Count();
        RefreshCounters().Forget();
        Messenger.Send(EventMessageTypes.CreatePoFromRequests);
    }

    private IList<PurchaseOrderRequestListItemViewModel> CheckBeforeProcessing(bool isDraft,
        out bool skipTruckType,
        IList<PurchaseOrderRequestListItemViewModel> selectedRequests = null)
    {
        // Starts false and becomes true only when the user agrees to mix truck types.
        skipTruckType = false;
        if (selectedRequests == null)
        {
            // Without an explicit list, the ticked rows are used. If none is ticked, the selected
            // row is used, and if there is none of either, a warning is shown and null returned.
            selectedRequests = Items.Where(x => x.Selected).ToList();
            if (selectedRequests.Count == 0)
            {
                if (SelectedItem != null)
                {
                    selectedRequests.Add(SelectedItem);
                }
                else
                {
                    _messageDialog.Show(Dictionary.m_atleastOnePORequestMustBeSelected, MessageType.Warning);
                    return null;
                }
            }
        }

        // Reached only when a caller passes an empty list of its own.
        if (selectedRequests.Count == 0)
        {
            return null;
        }

        var differentVendor = false;
        // Every row must have the same vendor as the first one, where a null vendor counts as its
        // own value. For drafts the mismatch is only noted here.
        var vendorId = selectedRequests.Select(x => x.SelectedVendor?.Id).First();
        if (selectedRequests.Any(x => x.SelectedVendor?.Id != vendorId))
        {
            differentVendor = true;
            if (!isDraft)
            {
                _messageDialog.Show(Dictionary.m_mergePORequestsVendorErrorMessage,
                    MessageType.Warning);
                return null;
            }
        }

        var warehouseId = selectedRequests.Select(x => x.Warehouse?.Id).First();
        // Rows from different stores are always rejected, drafts included.
        if (selectedRequests.Any(x => x.Warehouse?.Id != warehouseId))
        {
            _messageDialog.Show(Dictionary.m_mergePORequestsStoreErrorMessage,
                MessageType.Warning);
            return null;
        }

        // check dropship
        var dropShipCount = selectedRequests.Count(x => x.IsDropShip);
        // Drop-ship checks apply only to more than one row. The rows must be all drop ship, share
        // one sales source, and, for drafts, share a vendor.
        if (dropShipCount > 0 && selectedRequests.Count > 1)
        {
            if (dropShipCount != selectedRequests.Count)
            {
                _messageDialog.Show(Dictionary.m_dropshipRequestMergeErrorMessage,
                    MessageType.Warning);
                return null;
            }

            var sourceIds = selectedRequests.SelectMany(x => x.Sources).Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value).ToList();
            var sourceId = sourceIds[0];
            if (sourceIds.Any(x => x != sourceId))
            {
                _messageDialog.Show(Dictionary.m_dropshipRequestSameSOErrorMessage,
                    MessageType.Warning);
                return null;
            }

            if (isDraft && differentVendor)
            {
                _messageDialog.Show(Dictionary.m_mergeDropshipPORequestsVendorErrorMessage,
                    MessageType.Warning);
                return null;
            }
        }

        // check truck types
        long? truckTypeId = selectedRequests.Where(x => x.TruckTypeId.HasValue).Select(x => x.TruckTypeId)
            .FirstOrDefault();
        // Rows without a truck type are ignored. Example: types 3, none and 4 differ, so the user
        // is asked. Yes keeps the selection with no truck type, and No returns null.
        if (selectedRequests.Where(x => x.TruckTypeId.HasValue).Any(x => x.TruckTypeId != truckTypeId))
        {
            skipTruckType =
                _messageDialog.Show(Dictionary.m_mergePORequestsWithDifferentTruckTypes, MessageType.Question,
                    MessageBoxButton.YesNo) == MessageBoxResult.Yes;
            if (!skipTruckType)
            {
                return null;
            }
        }

        return selectedRequests;
    }

    /// <summary>
    /// Determines whether a purchase order can be created.
    /// </summary>
    public bool CanCreatePoSimple() =>
        _securityManager.CurrentUser.Roles?.Contains(UserRoles.PurchaseOrderEditAccess) ?? false;

    /// <summary>
    /// Needs both the edit role and at least one ticked row. CreatePODraftCommand and
    /// CreatePOForEachCustomerCommand use this check, while CreatePOCommand uses the role-only one
    /// above.
    /// </summary>
    public bool CanCreatePo() =>
        (_securityManager.CurrentUser.Roles?.Contains(UserRoles.PurchaseOrderEditAccess) ?? false)
        && Items.Any(x => x.Selected);

    /// <summary>
    /// Links to po.
    /// </summary>
    public async Task LinkToPO()
    {
        // Only ticked rows are linked, and there is no fallback to the selected row as in
        // CheckBeforeProcessing.
        List<PurchaseOrderRequestListItemViewModel> selectedRequests = Items.Where(x => x.Selected).ToList();

        if (selectedRequests.GroupBy(x => x.IsDropShip).Count() > 1)
        {
            _messageDialog.Show("You cannot link dropship and non dropship request to one order.", MessageType.Warning);
            return;
        }

        // Anonymous types compare by value, so rows group together only when both the vendor id
        // and the store id match, nulls included.
        if (selectedRequests.GroupBy(x => new { PreferredVendorId = x.SelectedVendor?.Id, StoreId = x.Warehouse?.Id })
                .Count() > 1)
        {
            _messageDialog.Show("You can link a few PO requests only if they have the same preferred vendor and store.",
                MessageType.Warning);
            return;
        }

        // For dropship
        if (selectedRequests.All(x => x.IsDropShip))
        {
            // Drop-ship requests must point at one source. Sources with a null Id together count
            // as one.
            if (selectedRequests.SelectMany(x => x.Sources).DistinctBy(x => x.Id).Count() > 1)
            {
                _messageDialog.Show("You cannot link dropship requests with different sources",
                    MessageType.Warning);
                return;
            }
        }

        // The link panel is initialized lazily, on its first use only.
        if (!LinkToPOPanelViewModel.IsInitialized)
        {
            await LinkToPOPanelViewModel.Initialize();
        }

        LinkToPOPanelViewModel.Show(selectedRequests);

        // For a single row with an item, the panel is shown first and then its item is filled in
        // from the loaded selling item.
        if (selectedRequests.Count == 1 && selectedRequests.First()?.ItemId != null)
        {
            long? itemId = selectedRequests.First()?.ItemId;
            LinkPORequestToPOPanelViewModel linkToPoPanelViewModel = LinkToPOPanelViewModel;
            SellingItemModel item = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel
                { Ids = { itemId.GetValueOrDefault() } });
            linkToPoPanelViewModel.SelectedItem = item;
        }
    }

    /// <summary>
    /// Determines whether the selected requests can be linked to a purchase order.
    /// </summary>
    public bool CanLinkToPO() => Items.Any(x => x.Selected);

    /// <summary>
    /// Actions the after load.
    /// </summary>
    protected override Task ActionAfterLoad(bool concat, IEnumerable<PurchaseOrderRequestListItemViewModel> concatItems)
    {
        // Subscribers hear of every load before the base post-load handling runs.
        DataLoaded?.Invoke(this, EventArgs.Empty);
        return base.ActionAfterLoad(concat, concatItems);
    }

    public event EventHandler DataLoaded;

    /// <summary>
    /// The passed requests are not used; the whole list reloads instead.
    /// </summary>
    private async Task RemoveRequests(IList<PurchaseOrderRequestListItemViewModel> requests) => await RefreshData();

    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        IList<CustomerShortDto> customers = await _customerService.SearchCustomersByName(filter, true, showDisplayName: ShowCustomerDisplayName);
        // Skip 0 starts a new search and replaces the list, while a later page is appended.
        // Returning whether the page had rows tells the caller whether to keep paging. The vendor,
        // warehouse, user and department searches below follow the same pattern.
        if (filter.Skip == 0)
        {
            Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
        }
        else
        {
            Customers.AddRange(customers);
        }

        return customers.Any();
    }

    private void AddNewPurchaseOrderRequests(IList<PurchaseOrderRequestListItemModel> requests)
    {
        // The passed models are not used. A full reload runs without being awaited.
        RefreshData().Forget();
    }

    /// <summary>
    /// Shows the quick view.
    /// </summary>
    private void ShowQuickView(Models.Shared.Base.NameDto dto)
    {
        // Does nothing without a parent or an id. Opening one quick view panel hides the other
        // two, so only one shows at a time.
        if (ParentViewModel == null || !dto.Id.HasValue)
        {
            return;
        }

        // Invoices and sales orders both open the sales order panel. Types other than those
        // checked here open nothing.
        if (dto.BusinessObjectType is BusinessObjectType.Invoice or BusinessObjectType.SaleOrder)
        {
            ParentViewModel.CustomerQuickViewDetailedPanel.IsVisiblePanel = false;
            ParentViewModel.AssemblyOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            ParentViewModel.SaleOrderQuickViewDetailedPanel.Show(dto.Id);
        }

        if (dto.BusinessObjectType == BusinessObjectType.AssemblyOrder)
        {
            ParentViewModel.SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            ParentViewModel.CustomerQuickViewDetailedPanel.IsVisiblePanel = false;
            ParentViewModel.AssemblyOrderQuickViewDetailedPanel.Show(dto.Id);
        }

        if (dto.BusinessObjectType == BusinessObjectType.Customer)
        {
            ParentViewModel.SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            ParentViewModel.AssemblyOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            ParentViewModel.CustomerQuickViewDetailedPanel.Show(dto.Id);
        }
    }

    /// <summary>
    /// Deletes the Po requests.
    /// </summary>
    private async Task DeletePoRequests()
    {
        // Rows are deleted by their row Id, whereas RemovePreferredVendor sends each row's
        // RequestIds.
        var selectedItems = Items.Where(x => x.Selected).ToList();
        if (selectedItems.Count == 0)
        {
            return;
        }

        MessageBoxResult result = _messageDialog.Show(Dictionary.q_deletePOList, MessageType.Question,
            MessageBoxButton.YesNo);
        // Only an explicit No cancels.
        if (result == MessageBoxResult.No)
        {
            return;
        }

        var successDeleted =
            await _purchaseOrderRequestService.DeletePurchaseOrderRequest(selectedItems.Select(x => x.Id).ToList());
        if (!successDeleted)
        {
            return;
        }

        // Rows are removed locally instead of reloading, so the count, sorting, select-all and
        // command states are updated by hand below.
        Items.RemoveRange(selectedItems);
        _selectAll = false;
        RaisePropertyChanged(nameof(SelectAll), notifyDependencies: true);
        ReorderItems();
        // Example: 120 requests with 3 deleted shows 117 without a reload. The tab counters are
        // refreshed separately through ReorderLabels.
        totalCount -= selectedItems.Count;
        RaisePropertyChanged(nameof(FormattedTotalCount), notifyDependencies: true);
        ReorderLabels();
        RaiseCanExecuteChanged();
        Messenger.Send(EventMessageTypes.DeletedPORequests);
    }

    /// <summary>
    /// Removes the preferred vendor.
    /// </summary>
    private async Task RemovePreferredVendor()
    {
        var selectedRequests = Items.Where(x => x.Selected).ToList();
        if (selectedRequests.Count == 0)
        {
            return;
        }

        MessageBoxResult result = _messageDialog.Show(Dictionary.q_removePreferredVendor, MessageType.Question,
            MessageBoxButton.YesNo);
        if (result == MessageBoxResult.No)
        {
            return;
        }

        // All request ids of the ticked rows are sent in one call, then the list reloads to show
        // the change.
        await _purchaseOrderRequestService.RemovePreferredVendor(selectedRequests.SelectMany(x=>x.RequestIds).ToArray());

        await RefreshData();
    }

    /// <summary>
    /// Bulks the delete Po requests.
    /// </summary>
    private async Task BulkDeletePoRequests()
    {
        MessageBoxResult result = _messageDialog.Show(
            string.Format(Dictionary.q_deletePORequestByFilter), MessageType.Question, MessageBoxButton.YesNo);
        if (result == MessageBoxResult.No)
        {
            return;
        }

        // The filter is applied first so the deletion matches what the controls show, not a stale
        // filter.
        ApplySearchParams();
        _purchaseOrderRequestService.BulkDelete(Filter);

        // Reloads rows and counts without awaiting, and then command states are evaluated again.
        ComposeRefresh();
        RaiseCanExecuteChanged();

        Messenger.Send(EventMessageTypes.DeletedPORequests);
    }

    private void ViewItemPriceHistory(PurchaseOrderRequestListItemViewModel item)
    {
        // Opens the parent's price history panel for the row's item, preferred vendor and unit of
        // measure.
        VendorPriceHistoryPanelInputParams parameters = new VendorPriceHistoryPanelInputParams
        {
            ItemId = item?.ItemId,
            VendorId = item?.SelectedVendor?.Id,
            UnitOfMeasureId = item?.UnitOfMeasureId,
        };

        ParentViewModel.PriceHistoryDetailedPanelViewModel.ShowTabMode(parameters, false);
    }

    private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
    {
        // Only the name filter is passed on. Paging follows SearchCustomersByName.
        IList<VendorListDto> vendors = await _vendorService.SearchVendors(VendorBaseFilter
            .FromNameFilter(filter.GetNameFilter()));

        if (filter.Skip == 0)
        {
            Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
        }
        else
        {
            Vendors.AddRange(vendors);
        }

        return vendors.Any();
    }

    private async Task<bool> SearchWarehousesByName(SearchFilterModel filter)
    {
        // The second argument is passed to SearchByName as it stands, and the results page like
        // the other searches.
        IList<Models.Shared.Warehouse.WarehouseShortDto> warehouses =
            await _warehouseService.SearchByName(filter.GetNameFilter(), true);

        if (filter.Skip == 0)
        {
            Warehouses = new ObservableRangeCollection<Models.Shared.Warehouse.WarehouseShortDto>(warehouses);
        }
        else
        {
            Warehouses.AddRange(warehouses);
        }

        return warehouses.Any();
    }

    /// <summary>
    /// Handles the Saved event of the ActionsManagerPanel control.
    /// </summary>
    private void ActionsManagerPanel_Saved(object sender, EventArgs e)
    {
        // Reloads rows after any save in the actions manager panel, without awaiting.
        RefreshData().Forget();
    }

    private bool CanDeletePoRequests()
    {
        // A null Items gives a null count, and a null compared with 0 is false, so the command
        // stays disabled.
        return Items?.Count(x => x.Selected) > 0;
    }

    private bool CanRemovePreferredVendor()
    {
        return Items?.Count(x => x.Selected) > 0;
    }

    /// <summary>
    /// Read by the column selector each time it checks visibility, so the current setting counts.
    /// </summary>
    private bool ShowBrandColumn() => UseBrands;

    private bool ShowCategoryColumn() => UseCategories;

    /// <summary>
    /// Creates the production request.
    /// </summary>
    private void CreateProductionRequest()
    {
        // Opens the production request panel with an empty item list. The user adds items there.
        var inputModel = new CreateProductionRequestInputModel
        {
            Items = new List<Models.Shared.Base.NameQtyDescriptionDto>()
        };

        CreateProductionRequestPanelViewModel.Show(inputModel);
    }

    /// <summary>
    /// These two members do nothing, but they still give callers a valid call, and ItemChanged
    /// returns a finished task.
    /// </summary>
    public void SelectionChanged()
    {
    }

    public Task ItemChanged()
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Searches the users by name.
    /// </summary>
    private async Task<bool> SearchUsersByName(SearchFilterModel filter)
    {
        // Copies name and paging from the search box into a UserFilter.
        Models.Shared.Base.Filter.NameFilter nameFilter = filter.GetNameFilter();

        IList<UserModel> items = await _userService.Search(new UserFilter
        {
            Name = nameFilter.Name,
            Skip = nameFilter.Skip,
            Take = nameFilter.Take
        });

        if (filter.Skip == 0)
        {
            Users = new ObservableRangeCollection<UserModel>(items);
        }
        else
        {
            Users.AddRange(items);
        }
        
        return items.Any();
    }

    /// <summary>
    /// Searches the departments by name.
    /// </summary>
    private async Task<bool> SearchDepartmentsByName(SearchFilterModel filter)
    {
        // Department results are stored as plain name objects in Departments, paged like the other
        // searches.
        IList<DepartmentDto> items = await _departmentService.Search(filter);

        if (filter.Skip == 0)
        {
            Departments = new ObservableRangeCollection<Models.Shared.Base.NameDto>(items);
        }
        else
        {
            Departments.AddRange(items);
        }
        
        return items.Any();
    }

    private void OpenItemQuickView(long? id)
    {
        // A row without an item passes null, and nothing opens.
        if (id == null)
        {
            return;
        }

        ItemQuickViewDetailedPanel.Show(id.Value);
    }

    private void ShowItemTransactionInfoDialog(ItemOverviewTabMenu selectedTab)
    {
        // The dialog reads these keys from ViewParams, so they must be set before it is shown.
        // Item and warehouse come from SelectedItem and are null without one.
        ViewParams["SelectedTab"] = selectedTab;
        ViewParams["ItemId"] = SelectedItem?.ItemId;
        ViewParams["WarehouseId"] = SelectedItem?.Warehouse?.Id;
        ViewParams["ViewMode"] = ViewMode.ViewFromTransactions;

        _navigationExplorer.ShowItemTransactionInfoDialog();
    }

    private async Task<bool> ShowRequestBillOfMaterialsAsync(PurchaseOrderRequestListItemViewModel item)
    {
        // The panel is shown and emptied before the load, so rows from a previously chosen request
        // never remain visible.
        ShowRequestBillOfMaterialsPanel = true;
        RequestBillOfMaterials.Clear();

        // With no item or no request ids, the panel stays open and empty.
        if (item?.RequestIds == null)
        {
            return true;
        }

        IList<PurchaseOrderRequestBillOfMaterialDto> bom =
            await _purchaseOrderRequestService.LoadRequestBillOfMaterials(item.RequestIds);
        RequestBillOfMaterials.AddRange(bom);
        
        return true;
    }

    public DelegateCommand OpenItemCommand
    {
        get
        {
            return GetCommand<DelegateCommand, object>(() => OpenItemCommand, x =>
            {
                // Uses the base class SelectedModel and not the command parameter. Without an item
                // id nothing opens.
                if (SelectedModel?.ItemId == null)
                {
                    return;
                }

                _transactionPanelNavigationHelper.OpenTransaction(BusinessObjectType.Item,
                    SelectedModel?.ItemId);
            });
        }
    }
    
    /// <summary>
    /// Gets available statuses.
    /// </summary>
    public ObservableCollection<StatusViewModel<PurchaseOrderMethod>> AvailableStatuses
    {
        get => _availableStatuses;
        set
        {
            _availableStatuses = value;
            RaisePropertyChanged(() => AvailableStatuses);
        }
    }

    /// <summary>
    /// Gets a value indicating whether unselect all.
    /// </summary>
    public bool CanUnselectAll
    {
        get
        {
            // True when at least one status chip is ticked, and false with none or before
            // InitStatuses has run.
            if (AvailableStatuses != null)
            {
                return AvailableStatuses.Any(x => x.Selected);
            }

            return false;
        }
    }
    
    /// <summary>
    /// Gets a value indicating whether unselect all.
    /// </summary>
    public bool AllStatusesSelected => _allStatusesSelected;

    /// <summary>
    /// Initializes the statuses.
    /// </summary>
    private void InitStatuses()
    {
        // One chip per PurchaseOrderMethod value, with none ticked. The all-selected flag below
        // makes that mean every method.
        List<StatusViewModel<PurchaseOrderMethod>> statuses = Enum.GetValues(typeof(PurchaseOrderMethod)).Cast<PurchaseOrderMethod>()
            .Select(method => new StatusViewModel<PurchaseOrderMethod>
            {
                Value = method, ParentViewModel = this, IsNotNeedRefresh = true
            }).ToList();


        AvailableStatuses = new ObservableCollection<StatusViewModel<PurchaseOrderMethod>>(statuses);

        _allStatusesSelected = true;
        RaisePropertyChanged(() => AllStatusesSelected);
        RaisePropertyChanged(() => CanUnselectAll);
    }

    /// <summary>
    /// Checks the selection.
    /// </summary>
    public void CheckSelection()
    {
        // Both all ticked and none ticked count as all. Example: with two statuses, one ticked
        // gives false, and none or both give true.
        _allStatusesSelected = AvailableStatuses.All(x => x.Selected) || AvailableStatuses.Count(x => x.Selected) == 0;
        RaisePropertyChanged(() => AllStatusesSelected);
        RaisePropertyChanged(() => CanUnselectAll);
    }

    private void MapCounter(PurchaseRequestsCountersDto counter)
    {
        // Nothing changes when the counters call returns null, so the chips keep their previous
        // counts.
        if (counter == null)
        {
            return;
        }
        
        foreach (StatusViewModel<PurchaseOrderMethod> status in AvailableStatuses)
        {
            // BuyAction shows the non-drop-ship count and DropShip the drop-ship count. Any other
            // method keeps its current counter.
            if (status.Value == PurchaseOrderMethod.BuyAction)
            {
                status.Counter = counter.NonDropShip;
                continue;
            }
            
            if (status.Value == PurchaseOrderMethod.DropShip)
            {
                status.Counter = counter.DropShip;
            }
        }
    }

    /// <summary>
    /// Key of the view parameters under which the requests list hands the purchase order to
    /// create to the actions manager panel.
    /// </summary>
    private static class ParameterNames
    {
        /// <summary>
        /// Bound to the key the actions manager panel reads its create input from. Both sides must
        /// use the same value.
        /// </summary>
        public const string PurchaseOrderActionManagerModel = PurchaseOrderActionsManagerPanelViewModel.CreateInputModelKey;
    }

    /// <summary>
    /// Lowered locally after creating orders or deleting requests, so the header changes before the
    /// next full count arrives.
    /// </summary>
    private long totalCount;

    /// <summary>
    /// How many requests the list holds, as shown above it.
    /// </summary>
    public string FormattedTotalCount => totalCount.ToString("N0");

    /// <summary>
    /// The list was closed: its view model is destroyed (set by DestroyInternal).
    /// </summary>
    private bool IsDisposed { get; set; }

    /// <summary>
    /// When the requests mix replacement and regular items (the server tells), the user picks in
    /// the split dialog whether they go on one order or on orders split by warehouse; without a
    /// mix nothing is asked.
    /// </summary>
    private async Task<(bool cancelled, bool groupByWarehouse)> ResolveReplacementPoSplitChoice(long[] requestIds)
    {
        // Without a mix on the server side, the result is not cancelled and not split, and no
        // dialog is shown.
        if (!await _purchaseOrderService.IsReplacementPurchaseOrderRequestsSplitMixed(requestIds))
        {
            return (false, false);
        }

        var result = await new OMS.View.Core.Controls.Dialog.DialogControl<OMS.ViewModels.PurchaseOrder.Models.ReplacementPoSplitResultModel>(typeof(OMS.UserControls.PurchaseOrder.ReplacementPoSplitDialog))
            .ShowDialog(new OMS.ViewModels.PurchaseOrder.Models.ReplacementPoSplitInputModel());

        // Closing the dialog or not choosing to proceed cancels the creation.
        if (result == null || !result.Proceed)
        {
            return (true, false);
        }

        // Choosing to combine gives one order, and otherwise the orders are split by warehouse.
        return (false, !result.Combine);
    }

    /// <summary>
    /// Applies the grid's sorting and grouping again after rows were taken out.
    /// </summary>
    private void ReorderItems()
    {
        // Refreshes the default collection view of Items, so grid sorting and grouping are applied
        // again to the remaining rows.
        System.Windows.Data.CollectionViewSource.GetDefaultView(Items)?.Refresh();
    }

    /// <summary>
    /// Refreshes the counts shown on the list's tabs and buckets.
    /// </summary>
    private void ReorderLabels()
    {
        // Reloads counters without awaiting, so the delete flow returns at once.
        RefreshCounters().Forget();
    }

    /// <summary>
    /// Reloads the list and its counts.
    /// </summary>
    private void ComposeRefresh()
    {
        // Reloads the list without awaiting. The bulk delete flow continues with its command
        // update and message meanwhile.
        RefreshData().Forget();
    }
}
