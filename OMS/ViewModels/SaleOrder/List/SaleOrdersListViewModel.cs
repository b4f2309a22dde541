/*
 * Holds the injected services, filter state and commands of the sale-order list screen, built on a
 * generic selectable-list base that receives the view parameters, sale order service, navigation
 * manager and messenger. The constructor stores the services and the child panel view models
 * (search, quick views, schedule, items and status-update panels), and starts the screen on the
 * Active tab with the AccountEstimate bucket and status. Filter criteria live in private fields,
 * and most of them stay null or false until something assigns them; the all-statuses flags and a
 * few capability flags start true instead. Each command is made through the base GetCommand or
 * GetAsyncCommand helpers, which pair a handler method with an optional can-execute predicate.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Controls.Helpers.HotKeys;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Core.Providers.SaleOrder;
using OMS.Core.Providers.UserTask;
using OMS.Core.Settings;
using OMS.Domain.Helpers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.User;
using OMS.ECommerce.Models.Channel;
using OMS.Helpers.Report;
using OMS.Helpers.Security;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.SaleOrder.Restriction;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.User;
using OMS.Schedule.Shipping.Services;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.Item;
using OMS.ViewModels.Orders.ViewItemsPanel;
using OMS.ViewModels.PurchaseOrder.QuickView;
using OMS.ViewModels.SaleOrder.List.UpdateSaleOrderItemsStatus;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.ViewModels.SaleOrder.QuickView;
using OMS.ViewModels.ShipOrders.ScheduleList.DetailedPanels.Schedule;

namespace OMS.ViewModels.SaleOrder.List;

public partial class SaleOrdersListViewModel : SelectableListViewModel<SaleOrderListItemModel, SaleOrderFilter, SaleOrderListItemViewModel>,
    IListViewModelWithStatuses
{
    private readonly NavigationExplorer _navigationExplorer;
    private readonly MessageDialog _messageDialog;
    private readonly RelatedOrderPrompt _relatedOrderPrompt;

    /// <summary>
    /// Three separate SaleOrderCounters fields: one for the list, one for the left status menu and
    /// one for the inventory status menu. The constructor sets none of them, so each starts null.
    /// </summary>
    private SaleOrderCounters _counters;
    private SaleOrderCounters _leftStatusMenuCounters;
    private SaleOrderCounters _inventoryStatusMenuCounters;
    /// <summary>
    /// The same SaleOrderService instance is also passed to the base constructor, so this field and
    /// the base class share one service.
    /// </summary>
    private readonly SaleOrderService _saleOrderService;
    private readonly SaleOrderPrintService _saleOrderPrintService;
    private readonly CustomerService _customerService;
    private readonly UserSettings _userSettings;
    private readonly UserTaskProvider _userTaskProvider;
    private readonly WebPortalNavigationHelper _webPortalNavigationHelper;
    private readonly BrandService _brandService;
    private readonly CategoryService _categoryService;
    private readonly LabelService _labelService;
    private readonly WarehouseService _warehouseService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly SecurityManager _securityManager;
    private readonly ISalesRepFilterRestrictionHelper _salesRepFilterRestrictionHelper;
    private readonly ShippingScheduleService _shippingScheduleService;
    private readonly DialogHelper _dialogHelper;
    private readonly SalesRepresentativeService _salesRepService;
    private readonly UserService _userService;
    private readonly PaymentTermService _paymentTermService;
    private readonly SaleOrderAlertProvider _saleOrderAlertProvider;
    private readonly ZoneService _zoneService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly OrderNoteMapper _orderNoteMapper;
    private readonly CustomerTypeService _customerTypeService;
    private readonly SyncEntityManager _syncEntityManager;
    private readonly ECommerceChannelService _eCommerceChannelService;
    private readonly ISendNotificationManager _sendNotificationManager;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
    private readonly IExcelHelper _excelHelper;
    private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
    private readonly HotKeysService _hotKeysService;
    private readonly ModulesSettingsStorage _modulesSettingsStorage;
    private readonly SaleOrderReportService _saleOrderReportService;
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
    private readonly DocumentTagService _documentTagService;
    private readonly AttentionNeededReasonService _attentionNeededReasonService;
    private readonly DocumentTagWorkflowService _documentTagWorkflowService;

    /// <summary>
    /// The constructor does not set this field, so it starts at 0.
    /// </summary>
    private int _restrictionsGeneration;
    private bool _isExtendedSearch;
    /// <summary>
    /// Separate date ranges for other orders and for closed orders. Both are null until assigned.
    /// </summary>
    private DateRange _otherOrderDateRange;
    private DateRange _closedOrderDateRange;
    private string _orderNumber;
    /// <summary>
    /// The customer list and the selected customer are kept apart. Clearing the collection does not
    /// by itself clear _selectedCustomer.
    /// </summary>
    private ObservableRangeCollection<CustomerShortDto> _customers;
    private CustomerShortDto _selectedCustomer;
    private ObservableRangeCollection<WarehouseDto> _warehouses;
    private WarehouseDto _selectedWarehouse;
    /// <summary>
    /// Both amount bounds are nullable and stored separately. Nothing in this declaration ties From
    /// to To.
    /// </summary>
    private decimal? _orderAmountFrom;
    private decimal? _orderAmountTo;
    private List<BrandDto> _selectedBrands;
    private List<NameDescriptionDto> _selectedCategories;
    private ObservableCollection<BrandDto> _brands;
    private ObservableCollection<NameDescriptionDto> _categories;
    private List<SaleOrderItemStatus> _selectedItemStatuses;
    private ObservableRangeCollection<PaymentTermDto> _paymentTerms;
    private List<PaymentTermDto> _selectedPaymentTerms;
    private string _customerPo;
    private ObservableRangeCollection<SalesRepresentativeDto> _salesReps;
    private SalesRepresentativeDto _selectedSalesRep;
    private ObservableCollection<LabelDto> _labels;
    private List<LabelDto> _selectedLabels;
    private bool _onlyNoLabels;
    private ObservableRangeCollection<UserModel> _users;
    private UserModel _selectedUser;
    private UserModel _assignedUser;
    /// <summary>
    /// Company sizes are held as a collection. The separate _withoutCompanySize flag defaults to
    /// false.
    /// </summary>
    private ObservableRangeCollection<CompanySize> _selectedCompanySizes;
    private bool _withoutCompanySize;
    private ObservableRangeCollection<NameDto> _zones;
    private List<NameDto> _selectedZones;
    private bool _excludeVoid;
    private bool _pendingQuote;
    private bool _canViewAll;
    private bool _holdOrder;
    private bool _excludeChannels;
    private string _shipTo;
    private string _trackingNumber;
    /// <summary>
    /// These customer type, sales rep and alt sales rep id lists start null. Code that reads them
    /// has to allow for null before they are assigned.
    /// </summary>
    private IList<long> _initCustomerTypeIds;
    private IList<long> _initSalesRepIds;
    private IList<long> _initAltSalesRepIds;
    private bool _openedFromDashboard;
    private bool _showOnlyHold;
    private decimal _totalNetValue;
    private DateRange _shipDateRange;
    private DateRange _cancelDateRange;
    private DateRange _createDateRange;
    /// <summary>
    /// The age bounds are nullable ints, held independently like the amount bounds.
    /// </summary>
    private int? _ageFrom;
    private int? _ageTo;
    private ObservableCollection<ECommerceChannelListItemDto> _channels;
    private List<ECommerceChannelListItemDto> _selectedChannels;
    private bool _excludeWholesale;
    private ObservableRangeCollection<CustomerTypeDto> _selectedCustomerTypes;
    private ObservableRangeCollection<SalesRepresentativeDto> _selectedSalesRepsField;
    private bool _showOnlyEstimates;
    private bool _supportTax;
    private ObservableCollection<SelectableViewModel<DocumentTagDto>> _tags;
    private ObservableCollection<SelectableViewModel<AttentionNeededReasonListItemDto>> _attentionNeededReasons;
    /// <summary>
    /// The two attention-needed flags are separate booleans, both false at first. Nothing in these
    /// declarations stops both from being true.
    /// </summary>
    private bool _attentionNeededOnly;
    private bool _noAttentionNeededOnly;
    private ObservableCollection<OrderNoteModel> _notesToSave;
    private bool _isEmptyList;
    /// <summary>
    /// The constructor sets the bucket and status to AccountEstimate and the tab to Active, so
    /// these fields never hold their enum default after construction.
    /// </summary>
    private SaleOrderBucket _selectedBucket;
    private SaleOrderStatus _selectedStatus;
    private decimal _totalNetPercent;
    /// <summary>
    /// Holds the id of the order whose hold detail is involved, or null when there is none. It sits
    /// next to the hold detail, loading, error and card-open fields declared further down.
    /// </summary>
    private long? _holdDetailOrderId;
    private readonly OrderLockService _orderLockService;
    private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
    /// <summary>
    /// Two loading flags for profit-and-loss figures, one per item and one for the total. The
    /// totals are held in _totalCOGS and _totalNetValue.
    /// </summary>
    private bool _showCOGAndNet;
    private bool _isLoadingItemsProfitAndLoss;
    private bool _isIsLoadingProfitAndLossTotal;
    private decimal _totalCOGS;
    private ObservableRangeCollection<SalesRepresentativeDto> _altSalesReps;
    private ObservableRangeCollection<SalesRepresentativeDto> _selectedAltSalesReps;
    /// <summary>
    /// State for the hold card: the loaded detail, a loading flag, an error flag and whether the
    /// card is open. CloseHoldCardCommand only resets the open flag and leaves the other three as
    /// they are.
    /// </summary>
    private OrderHoldDetailDto _holdDetail;
    private bool _holdDetailLoading;
    private bool _holdDetailError;
    private bool _isHoldCardOpen;
    /// <summary>
    /// Also starts at 0, like _restrictionsGeneration.
    /// </summary>
    private int _relatedOrderLoadGeneration;
    private IList<StatusViewModel> _allStatuses;
    private SaleOrderListTab _selectedTab;
    private bool _allLabelsSelected;
    private int _currentLabelsCount;
    private ObservableRangeCollection<StatusViewModel> _inventoryStatuses;
    private ObservableRangeCollection<StatusViewModel> _accountStatuses;
    private ObservableRangeCollection<SelectableViewModel<LabelDto>> _requestLabels;
    private bool _canHideRequestLabels;
    /// <summary>
    /// Starts false, while _selectedTab starts as Active. The constructor does not derive this flag
    /// from the tab.
    /// </summary>
    private bool _isDraftTab;
    /// <summary>
    /// This is the only alt-sales-rep capability flag with an initializer, so changing the alt
    /// sales rep filter is allowed until something sets it to false.
    /// </summary>
    private bool _canChangeAltSalesRepFilter = true;

    /// <summary>
    /// Builds one filter item per entry of ShipOrderSchedulingBucketPresentation.FilterBuckets, in
    /// that order, anew for each instance. As an instance field initializer, it runs before the
    /// base constructor, so the collection already exists while the base class is being built.
    /// </summary>
    private ObservableRangeCollection<SaleOrderShipOrderBucketFilterItem> _shipOrderSchedulingBucketFilters =
        new ObservableRangeCollection<SaleOrderShipOrderBucketFilterItem>(
            ShipOrderSchedulingBucketPresentation.FilterBuckets
                .Select(bucket => new SaleOrderShipOrderBucketFilterItem(bucket)));

    /// <summary>
    /// Status, inventory status and account status selection all start as "all selected", and
    /// request labels start as loadable.
    /// </summary>
    private bool _allStatusesSelected = true;
    private bool _allInventoryStatusesSelected = true;
    private bool _allAccountStatusesSelected = true;
    private bool _canLoadRequestLabels = true;

    /// <summary>
    /// Only viewParams, saleOrderService, navigationManager and messenger go to the base.
    /// navigationManager and messenger are not kept in fields here, so this class reaches them only
    /// through the base class.
    /// </summary>
    public SaleOrdersListViewModel(ViewParams viewParams, SaleOrderService saleOrderService,
        SaleOrderPrintService saleOrderPrintService, NavigationExplorer navigationExplorer,
        MessageDialog messageDialog, CustomerService customerService, UserSettings userSettings,
        Messenger messenger, ColumnSelectorViewModel columnSelector, SearchItemViewModel searchItemViewModel,
        NavigationManager navigationManager, UserTaskProvider userTaskProvider,
        WebPortalNavigationHelper webPortalNavigationHelper, BrandService brandService, CategoryService categoryService,
        LabelService labelService, ScheduleShipOrderDetailedPanelViewModel scheduleShipOrderDetailedPanelViewModel,
        SaleOrderQuickViewPanelViewModel saleOrderQuickViewPanelViewModel, CompanySettingsProvider companySettingsProvider,
        ISalesRepFilterRestrictionHelper salesRepFilterRestrictionHelper, SecurityManager securityManager,
        ShippingScheduleService shippingScheduleService,
        ITransactionNavigationHelper transactionNavigationHelper,
        OrderListViewItemsPanelViewModel saleOrderListViewItemsPanelViewModel,
        DialogHelper dialogHelper, WarehouseService warehouseService,
        SalesRepresentativeService salesRepService, UserService userService, PaymentTermService paymentTermService,
        SaleOrderAlertProvider saleOrderAlertProvider,
        UpdateSaleOrderItemsStatusPanelViewModel updateSaleOrderItemsStatusPanelViewModel,
        ZoneService zoneService, OrderNoteMapper orderNoteMapper, CustomerTypeService customerTypeService,
        SyncEntityManager syncEntityManager,
        ISendNotificationManager sendNotificationManager, ECommerceChannelService eCommerceChannelService,
        ICheckAdminVerificationManager checkAdminVerificationManager,
        IExcelHelper excelHelper, OrderBulkActionStatusService orderBulkActionStatusService,
        PurchaseOrderQuickViewPanelViewModel purchaseOrderQuickViewPanelViewModel,
        CustomerQuickViewDetailedPanelViewModel customerQuickViewDetailedPanelViewModel,
        HotKeysService hotKeysService,
        ModulesSettingsStorage modulesSettingsStorage, SaleOrderReportService saleOrderReportService,
        IFormBuilderSettingsManager formBuilderSettingsManager, DocumentTagService documentTagService,
        AttentionNeededReasonService attentionNeededReasonService,
        OrderLockService orderLockService,
        DocumentTagWorkflowService documentTagWorkflowService,
        RelatedOrderPrompt relatedOrderPrompt)
        : base(viewParams, saleOrderService, navigationManager, messenger)
    {
        _orderLockService = orderLockService;
        _navigationExplorer = navigationExplorer;
        _messageDialog = messageDialog;
        _relatedOrderPrompt = relatedOrderPrompt;
        _saleOrderService = saleOrderService;
        _saleOrderPrintService = saleOrderPrintService;
        _customerService = customerService;
        _userSettings = userSettings;
        // columnSelector goes into the ColumnSelector property and not into a private field,
        // unlike most of the other services.
        ColumnSelector = columnSelector;
        _userTaskProvider = userTaskProvider;
        _webPortalNavigationHelper = webPortalNavigationHelper;
        _brandService = brandService;
        _categoryService = categoryService;
        _labelService = labelService;
        _companySettingsProvider = companySettingsProvider;
        _securityManager = securityManager;
        _salesRepFilterRestrictionHelper = salesRepFilterRestrictionHelper;
        _shippingScheduleService = shippingScheduleService;
        _transactionNavigationHelper = transactionNavigationHelper;
        _dialogHelper = dialogHelper;
        _warehouseService = warehouseService;
        _salesRepService = salesRepService;
        _userService = userService;
        _paymentTermService = paymentTermService;
        _saleOrderAlertProvider = saleOrderAlertProvider;
        _orderNoteMapper = orderNoteMapper;
        _sendNotificationManager = sendNotificationManager;
        _eCommerceChannelService = eCommerceChannelService;
        _checkAdminVerificationManager = checkAdminVerificationManager;
        _excelHelper = excelHelper;
        _orderBulkActionStatusService = orderBulkActionStatusService;
        _hotKeysService = hotKeysService;
        _formBuilderSettingsManager = formBuilderSettingsManager;
        
        // The injected search view model gets this list as its ParentViewModel, so the two refer
        // to each other. Its IsNotNeedRefresh flag is set to true before any command can run.
        SearchItemViewModel = searchItemViewModel;
        SearchItemViewModel.ParentViewModel = this;
        SearchItemViewModel.IsNotNeedRefresh = true;

        // The items panel and the status-update panel go into public properties, the same as the
        // quick view and schedule panels below.
        SaleOrderListViewItemsPanelViewModel = saleOrderListViewItemsPanelViewModel;
        UpdateSaleOrderItemsStatusPanelViewModel = updateSaleOrderItemsStatusPanelViewModel;

        _zoneService = zoneService;
        _customerTypeService = customerTypeService;
        _syncEntityManager = syncEntityManager;
        _modulesSettingsStorage = modulesSettingsStorage;
        ScheduleOrderDetailedPanel = scheduleShipOrderDetailedPanelViewModel;
        SaleOrderQuickViewDetailedPanel = saleOrderQuickViewPanelViewModel;

        // Sets the starting selection: the AccountEstimate bucket and status on the Active tab.
        _selectedBucket = SaleOrderBucket.AccountEstimate;
        _selectedStatus = SaleOrderStatus.AccountEstimate;
        _selectedTab = SaleOrderListTab.Active;

        PurchaseOrderQuickViewDetailedPanel = purchaseOrderQuickViewPanelViewModel;
        CustomerQuickViewDetailedPanel = customerQuickViewDetailedPanelViewModel;
        _saleOrderReportService = saleOrderReportService;
        _documentTagService = documentTagService;
        _attentionNeededReasonService = attentionNeededReasonService;
        _documentTagWorkflowService = documentTagWorkflowService;
    }

    public DelegateCommand ShowQuickViewCommand => GetCommand(() => ShowQuickViewCommand, ShowQuickView);
    public DelegateCommand ShowCustomerQuickViewCommand =>
        GetCommand(() => ShowCustomerQuickViewCommand, ShowCustomerQuickView);

    /// <summary>
    /// The row view model given as the command parameter is passed straight to ShowHoldDetail.
    /// </summary>
    public DelegateCommand ShowHoldDetailCommand =>
        GetCommand(() => ShowHoldDetailCommand, (SaleOrderListItemViewModel vm) => ShowHoldDetail(vm));

    /// <summary>
    /// Only clears IsHoldCardOpen. The loaded hold detail and its loading and error flags are left
    /// unchanged.
    /// </summary>
    public DelegateCommand CloseHoldCardCommand =>
        GetCommand(() => CloseHoldCardCommand, () => { IsHoldCardOpen = false; });

    public SimpleAsyncDelegateCommand OverrideFromHoldCommand =>
        GetAsyncCommand(() => OverrideFromHoldCommand, OverrideFromHold);

    /// <summary>
    /// Can run only while SelectedModel is not null.
    /// </summary>
    public SimpleAsyncDelegateCommand LockOrderCommand =>
        GetAsyncCommand(() => LockOrderCommand, LockOrder, () => SelectedModel != null);

    /// <summary>
    /// The copy, schedule, ship and print commands are enabled by CanCopySaleOrder,
    /// HasSelectedItems, CanShip and CanPrintReport.
    /// </summary>
    public SimpleAsyncDelegateCommand CopySaleOrderCommand =>
        GetAsyncCommand(() => CopySaleOrderCommand, CopySaleOrder, CanCopySaleOrder);

    public SimpleAsyncDelegateCommand ScheduleCommand =>
        GetAsyncCommand(() => ScheduleCommand, Schedule, HasSelectedItems);

    public SimpleAsyncDelegateCommand ShipCommand =>
        GetAsyncCommand(() => ShipCommand, Ship, CanShip);

    /// <summary>
    /// Typed with a BaseChildControl parameter, which reaches PrintSaleOrders and CanPrintReport.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> PrintSaleOrderCommand =>
        GetAsyncCommand(() => PrintSaleOrderCommand, PrintSaleOrders, CanPrintReport);

    /// <summary>
    /// Takes a SearchFilterModel parameter and has no can-execute predicate, so it is always
    /// enabled.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand =>
        GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);

    public SimpleAsyncDelegateCommand CustomerAccountVerificationCommand =>
        GetAsyncCommand(() => CustomerAccountVerificationCommand, CustomerAccountVerification);

    public DelegateCommand OpenPurchaseOrderCommand =>
        GetCommand(() => OpenPurchaseOrderCommand, OpenPurchaseOrder);

    /// <summary>
    /// Enabled by CanViewItems. UpdateOrderItemsStatusCommand below has no predicate.
    /// </summary>
    public DelegateCommand ViewItemsCommand =>
        GetCommand(() => ViewItemsCommand, ViewItems, CanViewItems);

    public DelegateCommand UpdateOrderItemsStatusCommand =>
        GetCommand(() => UpdateOrderItemsStatusCommand, UpdateOrderItemsStatus);

    /// <summary>
    /// The boolean command parameter is passed to ContextMenuOpening.
    /// </summary>
    public AsyncDelegateCommand<bool> ContextMenuOpeningCommand =>
        GetAsyncCommand(() => ContextMenuOpeningCommand, ContextMenuOpening);

    /// <summary>
    /// Has no can-execute predicate, so it needs a selected row whose Id has a value. Reading
    /// .Value on a null Nullable throws InvalidOperationException, and a null SelectedModel throws
    /// NullReferenceException. It passes the id, the order number and UserTaskEntityType.SaleOrders
    /// to the user task provider.
    /// </summary>
    public ICommand OpenUserTasksCommand => GetCommand(() => OpenUserTasksCommand, () =>
    {
        _userTaskProvider.OpenUserTasks(SelectedModel.Id.Value, SelectedModel.OrderNumber, UserTaskEntityType.SaleOrders);
    });

    public DelegateCommand OpenTaskInWebCommand =>
        GetCommand(() => OpenTaskInWebCommand, OpenTaskInWeb);

    /// <summary>
    /// Receives the task from the command parameter as an INameModel.
    /// </summary>
    private void OpenTaskInWeb(INameModel task)
    {
        // The null-conditional check covers both a null task and a task without an Id. In either
        // case the method returns without opening anything.
        if (task?.Id == null)
        {
            return;
        }

        _webPortalNavigationHelper.OpenUserTaskInWeb(task.Id.Value);
    }


    /// <summary>
    /// The merge and Excel report commands have no can-execute predicate, so they are always
    /// enabled.
    /// </summary>
    public SimpleAsyncDelegateCommand MergeCommand => GetAsyncCommand(() => MergeCommand, Merge);

    public SimpleAsyncDelegateCommand SaveSaleOrdersExcelReportCommand => GetAsyncCommand(() => SaveSaleOrdersExcelReportCommand, SaveSaleOrdersExcelReport);
}
