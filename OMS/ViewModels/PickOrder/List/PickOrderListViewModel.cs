/*
 * Backs the pick order list screen: it turns the filter panel's state into a PickOrderFilter,
 * loads pages of pick orders through the base list class, and runs bulk actions on the checked
 * rows, such as assigning pickers and checkers, merging, splitting, printing, picking, and
 * changing sub-status or QC. InitializeInternal must run first. It reads company and form-builder
 * settings, builds the zone, case/loose, line-status and checker-status lists, fills the picker
 * and checker dropdowns, then loads the first page. ApplySearchParams copies the properties into
 * Filter before a search, and RefreshCounters reuses that Filter to put badge counters on the same
 * lists. Dialogs are opened through NavigationExplorer after values are placed in the shared
 * ViewParams dictionary. Most actions search or refresh afterwards and re-check rows by id,
 * because a search builds new row objects.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using MoreLinq;
using OMS.Core.Base;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.User;
using OMS.Helpers.Report;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.PickOrder;
using OMS.Models.Shared.PickOrder.Enums;
using OMS.Models.Shared.PickOrder.Filters;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.PickOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.User;
using OMS.Resources;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.PickOrder.DetailPanels;
using OMS.ViewModels.PickOrder.Edit;
using OMS.ViewModels.ShipOrders.DetailedPanels;
using OMS.ViewModels.ShipOrders.Edit;
using OMS.ViewModels.Reports.Commands;
using OMS.ViewModels.Reports;
using SimpleInjector;
using System.Windows;
using System.Windows.Threading;

namespace OMS.ViewModels.PickOrder.List;

#pragma warning disable VSTHRD101

public partial class PickOrderListViewModel : ListViewModel<PickOrderListModel, PickOrderFilter, PickOrderListItemViewModel>, ISelectableBaseViewModel, IListViewModelWithStatuses, ICustomerReportViewModel
{
    private readonly PickOrderService _service;
    private readonly WarehouseService _warehouseService;
    private readonly CustomerService _customerService;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly UserService _userService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly ZoneService _zoneService;
    private readonly PickOrderPrintService _pickOrderPrintService;
    private readonly CarrierService _carrierService;
    private readonly CategoryService _categoryService;
    private readonly MessageDialog _messageDialog;
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
    private readonly BrandService _brandService;
    private readonly PresetSubCustomersOnReportsCommand _presetSubCustomersOnReportsCommand;
    private readonly SecurityManager _securityManager;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly ShipOrderPrintService _shipOrderPrintService;
    private readonly PrinterSettingManager _printerSettingManager;
    /// <summary>
    /// The three injected quick-view panels are kept here and exposed through the nullable
    /// properties only after InitializeInternal has initialized them.
    /// </summary>
    private readonly CustomerQuickViewDetailedPanelViewModel _customerQuickViewDetailedPanel;
    private readonly ShipOrderQuickViewPanelViewModel _shipOrderQuickViewDetailedPanel;
    private readonly PickOrderQuickViewDetailedPanelViewModel _pickOrderQuickViewDetailedPanel;

    /// <summary>
    /// Each command is built from a method of this class. Where a third argument is given, it is
    /// the matching Can* method that decides whether the command is enabled.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehouses);
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);
    public AsyncDelegateCommand<object> AssignToOrdersCommand => GetAsyncCommand(() => AssignToOrdersCommand, AssignToOrders, CanAssign);
    public SimpleAsyncDelegateCommand MergePickOrdersCommand => GetAsyncCommand(() => MergePickOrdersCommand, MergePickOrders, CanMergePickOrders);
    public SimpleAsyncDelegateCommand ScanPickOrderCommand => GetAsyncCommand(() => ScanPickOrderCommand, ScanPickOrder, CanScanPickOrder);
    public AsyncDelegateCommand<BaseChildControl> BulkPrintReportCommand => GetAsyncCommand(() => BulkPrintReportCommand, BulkPrintReport, CanBulkPrintReport);
    public AsyncDelegateCommand<BaseChildControl> MergeBulkPrintReportCommand => GetAsyncCommand(() => MergeBulkPrintReportCommand, MergeBulkPrintReport, CanBulkPrintReport);
    public DelegateCommand AddNewUserCommand => GetCommand(() => AddNewUserCommand, AddNewUser);
    public DelegateCommand ShowCustomerQuickViewCommand => GetCommand(() => ShowCustomerQuickViewCommand, ShowCustomerQuickView);
    public DelegateCommand ShowPickOrderQuickViewCommand => GetCommand(() => ShowPickOrderQuickViewCommand, ShowPickOrderQuickView);
    public DelegateCommand OpenSearchOrderCommand => GetCommand(() => OpenSearchOrderCommand, OpenSearchOrder);
    public AsyncDelegateCommand<SearchFilterModel> SearchCarriersByNameCommand => GetAsyncCommand(() => SearchCarriersByNameCommand, SearchCarriersByName);
    public SimpleAsyncDelegateCommand UpdateSubStatusCommand => GetAsyncCommand(() => UpdateSubStatusCommand, UpdateSubStatus, CanUpdateSubStatus);
    public SimpleAsyncDelegateCommand PickAndShipCommand => GetAsyncCommand(() => PickAndShipCommand, PickAndShip, CanPick);
    public SimpleAsyncDelegateCommand BulkPickCommand => GetAsyncCommand(() => BulkPickCommand, BulkPick, CanPick);
    public SimpleAsyncDelegateCommand BulkSplitCommand => GetAsyncCommand(() => BulkSplitCommand, BulkSplit, CanBulkSplit);
    public DelegateCommand ShowFulfillmentInfoCommand => GetCommand(() => ShowFulfillmentInfoCommand, ShowFulfillmentInfo);
    /// <summary>
    /// The lambda awaits the item method and then returns true, so that a Task-returning method
    /// fits the bool-returning shape that AsyncDelegateCommand takes here.
    /// </summary>
    public AsyncDelegateCommand<PickOrderListItemViewModel> MarkAsPrintedCommand => GetAsyncCommand(() => MarkAsPrintedCommand, async (item) => { await MarkAsPrintedForItem(item); return true; });
    public AsyncDelegateCommand<PickOrderListItemViewModel> MarkAsNotPrintedCommand => GetAsyncCommand(() => MarkAsNotPrintedCommand, async (item) => { await MarkAsNotPrintedForItem(item); return true; });
    public DelegateCommand OpenRelatedOrderCommand => GetCommand(() => OpenRelatedOrderCommand, OpenRelatedOrder);
    public SimpleAsyncDelegateCommand ToggleQcRequiredCommand => GetAsyncCommand(() => ToggleQcRequiredCommand, ToggleQcRequired, CanToggleQcRequired);

    public PickOrderListViewModel(
        ViewParams viewParams,
        PickOrderService service,
        NavigationManager navigationManager,
        Messenger messenger,
        WarehouseService warehouseService,
        CustomerService customerService,
        NavigationExplorer navigationExplorer,
        UserService userService,
        CompanySettingsProvider companySettingsProvider,
        ZoneService zoneService,
        ColumnSelectorViewModel columnSelector,
        PickOrderPrintService pickOrderPrintService,
        CarrierService carrierService,
        CategoryService categoryService,
        MessageDialog messageDialog,
        CustomerQuickViewDetailedPanelViewModel customerQuickViewDetailedPanelViewModel,
        ShipOrderQuickViewPanelViewModel shipOrderQuickViewDetailedPanelViewModel,
        PickOrderQuickViewDetailedPanelViewModel pickOrderQuickViewDetailedPanelViewModel,
        IFormBuilderSettingsManager formBuilderSettingsManager,
        BrandService brandService,
        PresetSubCustomersOnReportsCommand presetSubCustomersOnReportsCommand,
        SecurityManager securityManager,
        ITransactionNavigationHelper transactionNavigationHelper,
        PrinterSettingManager printerSettingManager,
        ShipOrderPrintService shipOrderPrintService
    ) : base(viewParams, service, navigationManager, messenger)
    {
        _service = service;
        _warehouseService = warehouseService;
        _customerService = customerService;
        _navigationExplorer = navigationExplorer;
        _userService = userService;
        _companySettingsProvider = companySettingsProvider;
        _zoneService = zoneService;
        _pickOrderPrintService = pickOrderPrintService;
        _carrierService = carrierService;
        _categoryService = categoryService;
        _messageDialog = messageDialog;
        _formBuilderSettingsManager = formBuilderSettingsManager;
        _brandService = brandService;
        _presetSubCustomersOnReportsCommand = presetSubCustomersOnReportsCommand;
        _securityManager = securityManager;
        _transactionNavigationHelper = transactionNavigationHelper;
        _printerSettingManager = printerSettingManager;
        _shipOrderPrintService = shipOrderPrintService;
        ColumnSelector = columnSelector;

        // These three collections are created here rather than later because InitCaseLooseTypes,
        // InitZones and the counter refresh add into or read them as soon as initialization
        // starts.
        _caseLooseTypes = new ObservableRangeCollection<StatusViewModel<PickOrderCaseLooseType>>();
        _zones = new ObservableRangeCollection<SelectableViewModel<NameDto>>();
        _awaitingPOVendors = new ObservableRangeCollection<SelectableViewModel<NameDto>>();
        _customerQuickViewDetailedPanel = customerQuickViewDetailedPanelViewModel;
        _shipOrderQuickViewDetailedPanel = shipOrderQuickViewDetailedPanelViewModel;
        _pickOrderQuickViewDetailedPanel = pickOrderQuickViewDetailedPanelViewModel;
    }

    /// <summary>
    /// Null until InitializeInternal has initialized the injected panel and copied it here, and set
    /// back to null by DestroyInternal. The show and hide methods below dereference it without a
    /// check.
    /// </summary>
    public PickOrderQuickViewDetailedPanelViewModel? PickOrderQuickViewDetailedPanel { get; set; }

    public CustomerQuickViewDetailedPanelViewModel? CustomerQuickViewDetailedPanel { get; set; }

    public ShipOrderQuickViewPanelViewModel? ShipOrderQuickViewDetailedPanel { get; set; }

    /// <summary>
    /// Changed only by CheckSelectAll, ClearSelection and ClearFilter. Each of them raises
    /// SelectAll by hand, because the property has no setter.
    /// </summary>
    private bool _selectAll;

    public bool SelectAll => _selectAll;

    private ObservableRangeCollection<WarehouseDto> _warehouses;
    public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set { _warehouses = value; RaisePropertyChanged(nameof(Warehouses)); } }

    private ObservableRangeCollection<CustomerShortDto> _customers;
    public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set { _customers = value; RaisePropertyChanged(nameof(Customers)); } }

    private PickOrderCounters _counters;
    public PickOrderCounters Counters { get => _counters; set { _counters = value; RaisePropertyChanged(nameof(Counters)); } }

    private PickOrderTotalsDto _totals;
    public PickOrderTotalsDto Totals { get => _totals; set { _totals = value; RaisePropertyChanged(nameof(Totals)); } }

    /// <summary>
    /// These totals fall back to 0 while Totals is null. They are re-raised from CheckSelectAll,
    /// because the Totals setter notifies only Totals itself.
    /// </summary>
    public int TotalPickOrders => Totals?.TotalPickOrders ?? 0;
    public int TotalShipOrders => Totals?.TotalShipOrders ?? 0;
    public decimal TotalQty => Totals?.TotalQty ?? 0;
    public decimal TotalPallets => Totals?.TotalPallets ?? 0;
    public decimal TotalCartons => Totals?.TotalCartons ?? 0;
    public decimal TotalWeight => Totals?.TotalWeight ?? 0;
    public decimal TotalCBM => Totals?.TotalCBM ?? 0;

    private PickOrderTabType _selectedTab;

    public PickOrderTabType SelectedTab
    {
        get => _selectedTab;
        set
        {
            // SetProperty returns false when the tab did not change, so clicking the current tab
            // does not search again. The search is started without being awaited.
            if (SetProperty(() => SelectedTab, ref _selectedTab, value))
            {
                Search().Forget();
            }
        }
    }

    public IPickOrderFormBuilderSettingsViewModel? PickOrderFormBuilderSettings { get; private set; }

    /// <summary>
    /// A display name from form-builder settings wins. Without one, the Picked and Completed tabs
    /// show the picked-quantity label and every other tab shows the remaining-to-pick label.
    /// </summary>
    public string PickProgressColumnHeader
    {
        get
        {
            return PickOrderFormBuilderSettings?.RemainingToPickProgressColumn?.DisplayName ??
                (SelectedTab == PickOrderTabType.Picked || SelectedTab == PickOrderTabType.Completed
                    ? OMS.Resources.Dictionary.l_PickedQtyPickProgress
                    : OMS.Resources.Dictionary.l_RemainingToPickPickProgress);
        }
    }

    private string _pickerCheckerStatusColumnHeader;

    public string PickerCheckerStatusColumnHeader { get => _pickerCheckerStatusColumnHeader; set { _pickerCheckerStatusColumnHeader = value; RaisePropertyChanged(nameof(PickerCheckerStatusColumnHeader)); } }

    private string _pickerColumnHeader;

    public string PickerColumnHeader { get => _pickerColumnHeader; set { _pickerColumnHeader = value; RaisePropertyChanged(nameof(PickerColumnHeader)); } }

    private string _awaitingPOColumnHeader;

    public string AwaitingPOColumnHeader { get => _awaitingPOColumnHeader; set { _awaitingPOColumnHeader = value; RaisePropertyChanged(nameof(AwaitingPOColumnHeader)); } }

    private PickOrderTabType? _selectedSubStatus;
    public PickOrderTabType? SelectedSubStatus { get => _selectedSubStatus; set => SetProperty(() => SelectedSubStatus, ref _selectedSubStatus, value); }

    public List<NameValueModel<PickOrderTabType>> SubStatusOptions { get; set; }

    /// <summary>
    /// Holds the tab used by the previous ApplySearchParams call, so that leaving the Completed tab
    /// can be detected there.
    /// </summary>
    private PickOrderTabType _previousTab;

    private PickOrderStatus _selectedStatus;

    public PickOrderStatus SelectedStatus => _selectedStatus;

    private string _number;
    public string Number { get => _number; set { _number = value; RaisePropertyChanged(nameof(Number)); } }

    private string _barcode;
    public string Barcode { get => _barcode; set { _barcode = value; RaisePropertyChanged(nameof(Barcode)); } }

    private DateRange _dateRange;

    public DateRange DateRange { get => _dateRange; set { _dateRange = value; RaisePropertyChanged(nameof(DateRange)); } }

    private DateRange _shipDateRange;

    public DateRange ShipDateRange { get => _shipDateRange; set { _shipDateRange = value; RaisePropertyChanged(nameof(ShipDateRange)); } }

    private WarehouseDto _warehouse;

    public WarehouseDto Warehouse { get => _warehouse; set { _warehouse = value; RaisePropertyChanged(nameof(Warehouse)); } }

    private string _shipOrderNumber;
    public string ShipOrderNumber { get => _shipOrderNumber; set { _shipOrderNumber = value; RaisePropertyChanged(nameof(ShipOrderNumber)); } }

    private string _saleOrderNumber;
    public string SaleOrderNumber { get => _saleOrderNumber; set { _saleOrderNumber = value; RaisePropertyChanged(nameof(SaleOrderNumber)); } }

    private ShipOrderType? _shipOrderType;
    public ShipOrderType? ShipOrderType { get => _shipOrderType; set { _shipOrderType = value; RaisePropertyChanged(nameof(ShipOrderType)); } }

    private CustomerShortDto _selectedCustomer;

    public CustomerShortDto SelectedCustomer { get => _selectedCustomer; set { _selectedCustomer = value; RaisePropertyChanged(nameof(SelectedCustomer)); } }

    public IList<long>? CustomerIds { get; set; }

    private string _memo;
    public string Memo { get => _memo; set { _memo = value; RaisePropertyChanged(nameof(Memo)); } }

    private ObservableCollection<NameDescriptionDto> _selectedCategories;
    private ObservableCollection<NameDescriptionDto> _categories;

    private ObservableCollection<NameDescriptionDto> _selectedBrands;
    private ObservableCollection<NameDescriptionDto> _brands;

    // Pickers & Checkers filter lists
    private ObservableRangeCollection<UserListItemDto> _assignPickers;
    public ObservableRangeCollection<UserListItemDto> AssignPickers { get => _assignPickers; set { _assignPickers = value; RaisePropertyChanged(nameof(AssignPickers)); } }

    private ObservableRangeCollection<UserListItemDto> _selectedAssignPickers;
    public ObservableRangeCollection<UserListItemDto> SelectedAssignPickers { get => _selectedAssignPickers; set { _selectedAssignPickers = value; RaisePropertyChanged(nameof(SelectedAssignPickers)); } }

    private ObservableRangeCollection<UserListItemDto> _filterPickers;
    public ObservableRangeCollection<UserListItemDto> FilterPickers { get => _filterPickers; set { _filterPickers = value; RaisePropertyChanged(nameof(FilterPickers)); } }

    private ObservableRangeCollection<UserListItemDto> _selectedFilterPickers;
    public ObservableRangeCollection<UserListItemDto> SelectedFilterPickers { get => _selectedFilterPickers; set { _selectedFilterPickers = value; RaisePropertyChanged(nameof(SelectedFilterPickers)); } }

    private ObservableRangeCollection<UserListItemDto> _filterCheckers;
    public ObservableRangeCollection<UserListItemDto> FilterCheckers { get => _filterCheckers; set { _filterCheckers = value; RaisePropertyChanged(nameof(FilterCheckers)); } }

    private ObservableRangeCollection<UserListItemDto> _selectedFilterCheckers;
    public ObservableRangeCollection<UserListItemDto> SelectedFilterCheckers { get => _selectedFilterCheckers; set { _selectedFilterCheckers = value; RaisePropertyChanged(nameof(SelectedFilterCheckers)); } }

    private ObservableRangeCollection<UserListItemDto> _assignCheckers;
    public ObservableRangeCollection<UserListItemDto> AssignCheckers { get => _assignCheckers; set { _assignCheckers = value; RaisePropertyChanged(nameof(AssignCheckers)); } }

    private ObservableRangeCollection<UserListItemDto> _selectedAssignCheckers;
    public ObservableRangeCollection<UserListItemDto> SelectedAssignCheckers { get => _selectedAssignCheckers; set { _selectedAssignCheckers = value; RaisePropertyChanged(nameof(SelectedAssignCheckers)); } }
    private ObservableRangeCollection<SelectableViewModel<NameDto>> _zones;
    private ObservableRangeCollection<SelectableViewModel<NameDto>> _awaitingPOVendors;
    private ObservableRangeCollection<StatusViewModel<PickOrderCaseLooseType>> _caseLooseTypes;
    private ObservableRangeCollection<CarrierDto> _carriers;

    public ObservableRangeCollection<SelectableViewModel<NameDto>> Zones => _zones;

    public ObservableRangeCollection<SelectableViewModel<NameDto>> AwaitingPOVendors { get => _awaitingPOVendors; set { _awaitingPOVendors = value; RaisePropertyChanged(nameof(AwaitingPOVendors)); } }

    public ObservableRangeCollection<StatusViewModel<PickOrderCaseLooseType>> CaseLooseTypes => _caseLooseTypes;

    public bool ShowCustomerDisplayName { get; set; }

    private bool _hideOrderTypesBlock;

    public bool HideOrderTypesBlock { get => _hideOrderTypesBlock; set { _hideOrderTypesBlock = value; RaisePropertyChanged(nameof(HideOrderTypesBlock)); } }

    private bool _hideZonesBlock;

    public bool HideZonesBlock { get => _hideZonesBlock; set { _hideZonesBlock = value; RaisePropertyChanged(nameof(HideZonesBlock)); } }

    private bool _hideAwaitingPOVendorsBlock;

    public bool HideAwaitingPOVendorsBlock { get => _hideAwaitingPOVendorsBlock; set { _hideAwaitingPOVendorsBlock = value; RaisePropertyChanged(nameof(HideAwaitingPOVendorsBlock)); } }

    public ObservableRangeCollection<CarrierDto> Carriers { get => _carriers; set { _carriers = value; RaisePropertyChanged(nameof(Carriers)); } }

    private CarrierDto _selectedFilterCarrier;

    public CarrierDto SelectedFilterCarrier { get => _selectedFilterCarrier; set { _selectedFilterCarrier = value; RaisePropertyChanged(nameof(SelectedFilterCarrier)); } }

    public ObservableCollection<NameDescriptionDto> Categories { get => _categories; set { _categories = value; RaisePropertyChanged(nameof(Categories)); } }

    public ObservableCollection<NameDescriptionDto> SelectedCategories { get => _selectedCategories; set { _selectedCategories = value; RaisePropertyChanged(nameof(SelectedCategories)); } }

    public ObservableCollection<NameDescriptionDto> Brands { get => _brands; set { _brands = value; RaisePropertyChanged(nameof(Brands)); } }

    public ObservableCollection<NameDescriptionDto> SelectedBrands { get => _selectedBrands; set { _selectedBrands = value; RaisePropertyChanged(nameof(SelectedBrands)); } }
    public bool UseCategories { get; set; }

    public bool UseBrands { get; set; }

    public bool IsQCVerificationEnabled { get; set; }

    private bool _fullyScanned;

    public bool FullyScanned { get => _fullyScanned; set { _fullyScanned = value; RaisePropertyChanged(nameof(FullyScanned)); } }

    private bool _printed;

    public bool Printed { get => _printed; set { _printed = value; RaisePropertyChanged(nameof(Printed)); } }

    private bool _notPrinted;

    public bool NotPrinted { get => _notPrinted; set { _notPrinted = value; RaisePropertyChanged(nameof(NotPrinted)); } }

    private bool _noPicker;

    public bool NoPicker { get => _noPicker; set { _noPicker = value; RaisePropertyChanged(nameof(NoPicker)); } }

    private bool _noChecker;

    public bool NoChecker { get => _noChecker; set { _noChecker = value; RaisePropertyChanged(nameof(NoChecker)); } }

    private bool _attentionOnly;

    public bool AttentionOnly { get => _attentionOnly; set { _attentionOnly = value; RaisePropertyChanged(nameof(AttentionOnly)); } }

    /// <summary>
    /// Reads the counters field directly and gives 0 before any counters have loaded.
    /// RefreshCountersEx raises it explicitly after each load.
    /// </summary>
    public int AttentionNeededCount => _counters?.AttentionNeededCount ?? 0;

    private ObservableRangeCollection<SelectableViewModel<NameDto>> _pickOrderLineStatuses;

    public ObservableRangeCollection<SelectableViewModel<NameDto>> PickOrderLineStatuses { get => _pickOrderLineStatuses; set { _pickOrderLineStatuses = value; RaisePropertyChanged(nameof(PickOrderLineStatuses)); } }

    private ObservableRangeCollection<SelectableViewModel<NameDto>> _checkerDisplayStatuses;

    public ObservableRangeCollection<SelectableViewModel<NameDto>> CheckerDisplayStatuses { get => _checkerDisplayStatuses; set { _checkerDisplayStatuses = value; RaisePropertyChanged(nameof(CheckerDisplayStatuses)); } }

    private bool _isEnhancedPickListStatusViewEnabled;

    public bool IsEnhancedPickListStatusViewEnabled { get => _isEnhancedPickListStatusViewEnabled; set { _isEnhancedPickListStatusViewEnabled = value; RaisePropertyChanged(nameof(IsEnhancedPickListStatusViewEnabled)); } }

    /// <summary>
    /// Line-status filtering appears only with the enhanced status view enabled and only on the
    /// Ready to Pick (NewWithPOAssigned) and In Process tabs.
    /// </summary>
    public bool ShowPickOrderLineStatusFilter =>
        IsEnhancedPickListStatusViewEnabled && (SelectedTab == PickOrderTabType.NewWithPOAssigned || SelectedTab == PickOrderTabType.InProcess);

    /// <summary>
    /// The checker-status filter and column share one rule: enhanced view and QC verification both
    /// on, and the Checking or Picked tab selected. Row colors use the same switches but only on
    /// Checking.
    /// </summary>
    public bool ShowCheckerStatusFilter =>
        IsEnhancedPickListStatusViewEnabled && IsQCVerificationEnabled &&
        (SelectedTab == PickOrderTabType.Checking || SelectedTab == PickOrderTabType.Picked);

    public bool ShowCheckerStatusColumn =>
        IsEnhancedPickListStatusViewEnabled && IsQCVerificationEnabled &&
        (SelectedTab == PickOrderTabType.Checking || SelectedTab == PickOrderTabType.Picked);

    public bool ShowCheckerStatusRowColors =>
        IsEnhancedPickListStatusViewEnabled && IsQCVerificationEnabled &&
        SelectedTab == PickOrderTabType.Checking;

    private void InitCaseLooseTypes()
    {
        // Makes one selectable chip for each PickOrderCaseLooseType value except None. Each chip
        // is resolved from the container and linked back to this view model as its parent.
        var caseLooseTypes = Enum.GetValues(typeof(PickOrderCaseLooseType))
            .Cast<PickOrderCaseLooseType>()
            .Where(x => x != PickOrderCaseLooseType.None)
            .Select(x =>
            {
                var item = DependencyLocatorBase.Resolve<StatusViewModel<PickOrderCaseLooseType>>();
                item.ParentViewModel = this;
                item.Value = x;
                return item;
            });

        // The query is lazy, so the chips are created while AddRange enumerates it.
        CaseLooseTypes.AddRange(caseLooseTypes);
    }

    private async Task<bool> InitZones()
    {
        // Loads every zone once during initialization. Only the counters are updated later, so the
        // chips and their selection survive each refresh.
        var zones = await _zoneService.GetAll();

        Zones.AddRange(zones.Select(CreateSelectableNameItem));
        return true;
    }

    /// <summary>
    /// Shared factory for zone chips: resolves a new SelectableViewModel from the container and
    /// sets its parent and value.
    /// </summary>
    private SelectableViewModel<NameDto> CreateSelectableNameItem(NameDto value)
    {
        var item = DependencyLocatorBase.Resolve<SelectableViewModel<NameDto>>();
        item.ParentViewModel = this;
        item.Value = value;
        return item;
    }

    private bool _showFulfillmentPopup;
    public bool ShowFulfillmentPopup { get => _showFulfillmentPopup; set { _showFulfillmentPopup = value; RaisePropertyChanged(nameof(ShowFulfillmentPopup)); } }

    private ObservableRangeCollection<ShipOrderFulfillmentOrderInfoDto> _currentFulfillmentOrderInfo;
    public ObservableRangeCollection<ShipOrderFulfillmentOrderInfoDto> CurrentFulfillmentOrderInfo { get => _currentFulfillmentOrderInfo; set { _currentFulfillmentOrderInfo = value; RaisePropertyChanged(nameof(CurrentFulfillmentOrderInfo)); } }

    /// <summary>
    /// Counters and totals are requested at the same time and both read the current Filter, so they
    /// describe the same search.
    /// </summary>
    protected override async Task RefreshCounters()
    {
        var countersTask = RefreshCountersEx();
        var loadTotalsTask = RefreshLoadTotals();
        await Task.WhenAll(countersTask, loadTotalsTask);
    }

    private async Task RefreshLoadTotals()
    {
        Totals = await _service.LoadTotals(Filter);
    }

    private async Task RefreshCountersEx()
    {
        // Both loops below read the counters field, so a null response is swapped for an empty
        // PickOrderCounters object.
        Counters = await _service.LoadCounters(Filter);

        if (Counters == null)
        {
            Counters = new PickOrderCounters();
        }

        foreach (var value in CaseLooseTypes)
        {
            if (value.Value == PickOrderCaseLooseType.Case)
            {
                value.Counter = _counters.CasesCount;
            }

            if (value.Value == PickOrderCaseLooseType.Loose)
            {
                value.Counter = _counters.LooseCount;
            }

            // A case/loose chip whose count dropped to zero is deselected, so a hidden block
            // cannot keep filtering the results.
            if (value.Counter == 0)
            {
                value.SetSelection(false);
            }
        }

        foreach (var zone in Zones)
        {
            // Zones are matched to server counters by id. A zone the server did not return gets 0.
            var counter = _counters.ShippingZoneCounters.FirstOrDefault(x => x.Id == zone.Value.Id);
            zone.Counter = counter?.Count ?? 0;
        }

        if (PickOrderLineStatuses != null)
        {
            foreach (var status in PickOrderLineStatuses)
            {
                // The ids here are the ones assigned in InitPickOrderLineStatuses: 0 is new, 1 is
                // partial pick, 2 is backorders.
                if (status.Value.Id == 0) status.Counter = _counters.NewPickOrdersCount;
                else if (status.Value.Id == 1) status.Counter = _counters.SplitPickOrdersCount;
                else if (status.Value.Id == 2) status.Counter = _counters.BackorderedShipOrdersCount;
            }
        }

        if (CheckerDisplayStatuses != null)
        {
            foreach (var item in CheckerDisplayStatuses)
            {
                // One id maps to different counters depending on the tab. Id 3 (Verified) reads
                // CheckerVerifiedCount on Checking but PickedVerifiedCount on Picked, and id 0
                // exists only on Picked.
                if (SelectedTab == PickOrderTabType.Checking)
                {
                    if (item.Value.Id == 1) item.Counter = _counters.PendingVerificationCount;
                    else if (item.Value.Id == 2) item.Counter = _counters.InCheckingCount;
                    else if (item.Value.Id == 3) item.Counter = _counters.CheckerVerifiedCount;
                }
                else if (SelectedTab == PickOrderTabType.Picked)
                {
                    if (item.Value.Id == 3) item.Counter = _counters.PickedVerifiedCount;
                    else if (item.Value.Id == 0) item.Counter = _counters.PickedNotVerifiedCount;
                }
            }
        }

        RaisePropertyChanged(nameof(AttentionNeededCount));

        UpdateAwaitingPoVendorCounters();

        // The zones block stays visible while any zone is selected, even at count 0, so the user
        // can still clear that selection. The case/loose and vendor blocks hide on counts alone.
        HideZonesBlock = Zones.All(x => x.Counter == 0 && !x.Selected);
        HideOrderTypesBlock = CaseLooseTypes.All(x => x.Counter == 0);
        HideAwaitingPOVendorsBlock = AwaitingPOVendors.All(x => x.Counter == 0);
    }

    /// <summary>
    /// Rebuilds the awaiting-PO vendor chips from the latest counters, so the vendor list follows
    /// the current search rather than a fixed list.
    /// </summary>
    private void UpdateAwaitingPoVendorCounters()
    {
        // With no vendor counters, the existing chips and their selection are left as they are.
        if (Counters?.AwaitingPOVendorCounters == null)
        {
            return;
        }

        // Captures the selected vendor ids before the collection is replaced, so the selection can
        // be carried over to the new chips.
        var selectedVendorIds = AwaitingPOVendors?
            .Where(x => x.Selected && x.Value.Id.HasValue)
            .Select(x => x.Value.Id!.Value).ToHashSet() ?? new HashSet<long>();

        var awaitingPOVendors = Counters.AwaitingPOVendorCounters
            .Select(counter =>
            {
                var vendor = DependencyLocatorBase.Resolve<SelectableViewModel<NameDto>>();
                vendor.ParentViewModel = this;
                vendor.Value = new NameDto(counter.Id, counter.Name);
                vendor.Counter = counter.Count;

                // A vendor without an id can be shown, but it can never be re-selected after a
                // rebuild. Example: if vendors 7 and 9 were selected and the new counters list 7
                // and 12, only 7 stays selected.
                if (counter.Id.HasValue)
                {
                    if (selectedVendorIds.Contains(counter.Id.Value))
                    {
                        vendor.SetSelectionInternal(true);
                    }
                }

                return vendor;
            }).ToList();

        // Assigning a new collection through the property raises the change notification the view
        // needs to rebind the chip list.
        AwaitingPOVendors = new ObservableRangeCollection<SelectableViewModel<NameDto>>(awaitingPOVendors);
    }

    /// <summary>
    /// Builds the three fixed line-status chips. Their ids 0, 1 and 2 are what RefreshCountersEx
    /// matches counters to and what ApplySearchParams sends as ints in the filter.
    /// </summary>
    private void InitPickOrderLineStatuses()
    {
        var items = new List<SelectableViewModel<NameDto>>();

        var s1 = DependencyLocatorBase.Resolve<SelectableViewModel<NameDto>>();
        s1.ParentViewModel = this;
        s1.Value = new NameDto(0, "New Pick Orders");
        items.Add(s1);

        var s2 = DependencyLocatorBase.Resolve<SelectableViewModel<NameDto>>();
        s2.ParentViewModel = this;
        s2.Value = new NameDto(1, "Partial Pick (Same SHO)");
        items.Add(s2);

        var s3 = DependencyLocatorBase.Resolve<SelectableViewModel<NameDto>>();
        s3.ParentViewModel = this;
        s3.Value = new NameDto(2, "Backorders (SHO-1)");
        items.Add(s3);

        PickOrderLineStatuses = new ObservableRangeCollection<SelectableViewModel<NameDto>>(items);
    }

    /// <summary>
    /// Rebuilds the checker-status chips for the current tab, using form-builder names where they
    /// exist. It does nothing unless both the enhanced view and QC verification are on.
    /// </summary>
    private void UpdateCheckerDisplayStatusItems()
    {
        if (!IsEnhancedPickListStatusViewEnabled || !IsQCVerificationEnabled)
        {
            return;
        }

        var formBuilderSettings = PickOrderFormBuilderSettings;

        // Selections are carried over by id. For example, moving from Checking with Verified (3)
        // and In Checking (2) selected to Picked keeps Verified selected, while id 2 is dropped
        // because Picked has no such option.
        var selectedIds = CheckerDisplayStatuses?
            .Where(x => x.Selected && x.Value.Id.HasValue)
            .Select(x => x.Value.Id!.Value).ToHashSet() ?? new HashSet<long>();

        IList<NameDto> options;
        if (SelectedTab == PickOrderTabType.Checking)
        {
            options = new List<NameDto>
            {
                new NameDto(1, formBuilderSettings?.AwaitingVerificationCheckerStatusName?.DisplayName ?? "Awaiting Verification"),
                new NameDto(2, formBuilderSettings?.InCheckingStatusName?.DisplayName ?? "In Checking"),
                new NameDto(3, formBuilderSettings?.VerifiedStatusName?.DisplayName ?? "Verified")
            };
        }
        else if (SelectedTab == PickOrderTabType.Picked)
        {
            options = new List<NameDto>
            {
                new NameDto(3, formBuilderSettings?.VerifiedStatusName?.DisplayName ?? "Verified"),
                new NameDto(0, "Not Verified")
            };
        }
        else
        {
            // Tabs other than Checking and Picked get an empty list, so no checker chips are shown
            // there.
            options = new List<NameDto>();
        }

        var items = options.Select(option =>
        {
            var item = DependencyLocatorBase.Resolve<SelectableViewModel<NameDto>>();
            item.ParentViewModel = this;
            item.Value = option;

            if (option.Id.HasValue)
            {
                if (selectedIds.Contains(option.Id.Value))
                {
                    item.SetSelectionInternal(true);
                }
            }

            return item;
        }).ToList();

        CheckerDisplayStatuses = new ObservableRangeCollection<SelectableViewModel<NameDto>>(items);
    }

    /// <summary>
    /// Pre-fills the filter controls from a PickOrderFilter passed in ViewParams under
    /// "InputFilterParams". When there is none, nothing changes.
    /// </summary>
    protected override async void InitFilterParams()
    {
        if (ViewParams.HasValue<PickOrderFilter>("InputFilterParams"))
        {
            var filter = ViewParams.Get<PickOrderFilter>("InputFilterParams");

            // The date range is changed in place through the field and then raised once, instead
            // of through the setter.
            _dateRange ??= new DateRange(null, null);

            Number = filter.Number;
            Barcode = filter.Barcode;
            _dateRange.StartDate = filter.DateFrom;
            _dateRange.EndDate = filter.DateTo;

            RaisePropertyChanged(nameof(DateRange));

            if (filter.ShipDateFrom.HasValue || filter.ShipDateTo.HasValue)
            {
                _shipDateRange ??= new DateRange(null, null);
                _shipDateRange.StartDate = filter.ShipDateFrom;
                _shipDateRange.EndDate = filter.ShipDateTo;
                RaisePropertyChanged(nameof(ShipDateRange));
            }

            ShipOrderNumber = filter.ShipOrderNumber;
            SaleOrderNumber = filter.SaleOrderNumber;
            Memo = filter.Memo;
            // Categories are recreated from their ids alone, so these entries carry only an Id.
            if (filter.CategoryIds != null)
                SelectedCategories = new ObservableCollection<NameDescriptionDto>(filter.CategoryIds.Select(x => new NameDescriptionDto { Id = x }));

            // Because this override is async void, InitializeInternal continues without waiting
            // for the warehouse and customer lookups below. Warehouse and SelectedCustomer are set
            // whenever those awaits finish.
            if (filter.WarehouseId.HasValue)
            {
                var warehouse = await _warehouseService.Get(filter.WarehouseId.Value);

                Warehouse = warehouse;
            }

            // Only the first customer id in the incoming filter is used to pre-select a customer.
            // A null list makes the text null, TryParse fails, and the lookup is skipped.
            if (long.TryParse(filter.CustomerIds?.FirstOrDefault().ToString(), out long partnerId))
            {
                SelectedCustomer = await _customerService.LoadById(partnerId, ShowCustomerDisplayName);
            }
        }
    }

    /// <summary>
    /// Runs the setup steps in order. Events are attached first, then panels and the chip lists are
    /// built, then settings-driven flags, headers and dropdowns are set, then the column picker is
    /// initialized, and last the first page loads.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        AttachEvents();

        // Form-builder settings are read before anything else that uses them, because the headers,
        // sub-status names, brand flag and column display names below all depend on them.
        PickOrderFormBuilderSettings = _formBuilderSettingsManager.FormBuilderSettingsViewModel?.PickOrder;

        await _pickOrderQuickViewDetailedPanel.Initialize();
        await _customerQuickViewDetailedPanel.Initialize();
        await _shipOrderQuickViewDetailedPanel.Initialize();

        PickOrderQuickViewDetailedPanel = _pickOrderQuickViewDetailedPanel;
        CustomerQuickViewDetailedPanel = _customerQuickViewDetailedPanel;
        ShipOrderQuickViewDetailedPanel = _shipOrderQuickViewDetailedPanel;

        InitCaseLooseTypes();
        await InitZones();

        // CanLoad is set and a new Filter is created before InitFilterParams, so the incoming
        // parameters land on a fresh filter object.
        CanLoad = true;
        Filter = new PickOrderFilter();
        InitFilterParams();

        var companySettings = await _companySettingsProvider.Get();
        SelectedAssignPickers = new ObservableRangeCollection<UserListItemDto>();

        ShowCustomerDisplayName = companySettings.ShowCustomerDisplayNameOnOrders;
        RaisePropertyChanged(() => ShowCustomerDisplayName);

        UseCategories = companySettings.CustomerUseCategories;
        RaisePropertyChanged(() => UseCategories);

        UseBrands = PickOrderFormBuilderSettings?.Brand?.DisplayOnUi ?? false;
        RaisePropertyChanged(() => UseBrands);

        // Reads display names from PickOrderFormBuilderSettings, with defaults when they are
        // missing, like the settings reads around it.
        SubStatusOptions =
        [
            new NameValueModel<PickOrderTabType>
            {
                Name = PickOrderFormBuilderSettings?.ReadyToPickStatusName?.DisplayName ?? "Ready to Pick",
                Value = PickOrderTabType.NewWithPOAssigned
            },
            new NameValueModel<PickOrderTabType>
            {
                Name = PickOrderFormBuilderSettings?.InProcessStatusName?.DisplayName ?? "In Process",
                Value = PickOrderTabType.InProcess
            }
        ];

        IsQCVerificationEnabled = companySettings.EnablePickOrderQCVerification;
        RaisePropertyChanged(() => IsQCVerificationEnabled);

        PickerCheckerStatusColumnHeader = PickOrderFormBuilderSettings?.PickerCheckerStatusColumn?.DisplayName ?? "Checker Status";
        // With QC verification on, the picker column uses the checker-status display name,
        // defaulting to "Picker / Checker". Without QC it is always just "Picker".
        PickerColumnHeader = IsQCVerificationEnabled
            ? PickOrderFormBuilderSettings?.PickerCheckerStatusColumn?.DisplayName ?? "Picker / Checker"
            : "Picker";

        AwaitingPOColumnHeader = PickOrderFormBuilderSettings?.AwaitingPOColumn?.DisplayName ?? "Awaiting PO";

        IsEnhancedPickListStatusViewEnabled = companySettings.EnableEnhancedPickListStatusView;
        // The four Show* flags are computed properties with no setters, so they are raised by hand
        // once their inputs have been set. The column selector is then refreshed so its visibility
        // rules are evaluated again.
        RaisePropertyChanged(nameof(ShowPickOrderLineStatusFilter));
        RaisePropertyChanged(nameof(ShowCheckerStatusFilter));
        RaisePropertyChanged(nameof(ShowCheckerStatusColumn));
        RaisePropertyChanged(nameof(ShowCheckerStatusRowColors));
        ColumnSelector?.Refresh();

        if (IsEnhancedPickListStatusViewEnabled)
        {
            InitPickOrderLineStatuses();

            if (IsQCVerificationEnabled)
            {
                UpdateCheckerDisplayStatusItems();
            }
        }

        if (UseCategories)
        {
            var categories = await _categoryService.GetAll(false, false);

            Categories = new ObservableCollection<NameDescriptionDto>(categories);
        }

        if (UseBrands)
        {
            var brands = await _brandService.GetAll();

            Brands = new ObservableCollection<NameDescriptionDto>(brands);
        }

        // The filter dropdown lists every user with the Picker company role. The assign dropdown
        // comes from LoadPickerAssignedOrderCounts, the same call ReloadAssignDropdowns repeats
        // after assignments change.
        var pickers = await _userService.LoadByCompanyRoles([UserCompanyRole.Picker], 0, 0);
        var pickersArray = pickers.ToArray();
        FilterPickers = new ObservableRangeCollection<UserListItemDto>(pickersArray);

        var pickerCounts = await _service.LoadPickerAssignedOrderCounts(true);
        AssignPickers = new ObservableRangeCollection<UserListItemDto>(pickerCounts);

        // Checker lists are loaded only when QC verification is on. Otherwise AssignCheckers and
        // SelectedAssignCheckers stay unset, and CanAssign treats a null checker selection as no
        // checkers.
        if (IsQCVerificationEnabled)
        {
            var checkers = await _userService.LoadByCompanyRoles([UserCompanyRole.QualityControl], 0, 0);
            var checkersArray = checkers.ToArray();
            FilterCheckers = new ObservableRangeCollection<UserListItemDto>(checkersArray);

            var checkerCounts = await _service.LoadCheckerAssignedOrderCounts(true);
            AssignCheckers = new ObservableRangeCollection<UserListItemDto>(checkerCounts);
            SelectedAssignCheckers = new ObservableRangeCollection<UserListItemDto>();
        }

        // A signed-in user with the Picker role starts with the picker filter set to themselves.
        // If QC is on and their company role includes QualityControl, the checker filter is also
        // set to themselves.
        if (_securityManager.CurrentUser.Roles?.Contains(UserRoles.Picker) == true)
        {
            var userId = _securityManager.CurrentUser.Id!.Value;

            var user = await _userService.Get(userId);
            SelectedFilterPickers = new ObservableRangeCollection<UserListItemDto>();
            SelectedFilterPickers.Add(new UserListItemDto() { Id = user.Id, Name = user.Name });

            if (IsQCVerificationEnabled && user.CompanyRole.HasFlag(UserCompanyRole.QualityControl))
            {
                SelectedFilterCheckers = new ObservableRangeCollection<UserListItemDto>();
                SelectedFilterCheckers.Add(new UserListItemDto() { Id = user.Id, Name = user.Name });
            }
        }

        // Sorting starts with the Ready to Pick (NewWithPOAssigned) parameters, to match the
        // default tab.
        Filter?.SetSortingParams(PickOrderTabType.NewWithPOAssigned);

        await InitColumnPicker();
        // The first page loads only after the column picker is initialized, so the grid opens with
        // its saved column layout.
        await LoadInternal(false, false);

        AfterInitAction();

        return true;
    }

    /// <summary>
    /// The base cleanup runs first. Then each quick-view panel is destroyed and its property
    /// nulled, so a second call skips panels that are already gone.
    /// </summary>
    protected override void DestroyInternal()
    {
        base.DestroyInternal();

        if (CustomerQuickViewDetailedPanel != null)
        {
            CustomerQuickViewDetailedPanel.Destroy();
            CustomerQuickViewDetailedPanel = null;
        }

        if (PickOrderQuickViewDetailedPanel != null)
        {
            PickOrderQuickViewDetailedPanel.Destroy();
            PickOrderQuickViewDetailedPanel = null;
        }

        if (ShipOrderQuickViewDetailedPanel != null)
        {
            ShipOrderQuickViewDetailedPanel.Destroy();
            ShipOrderQuickViewDetailedPanel = null;
        }
    }

    /// <summary>
    /// Wraps each loaded model in a new row view model from the container, linked back to this
    /// list. This is why a search replaces the row objects and their selection with them.
    /// </summary>
    protected override IEnumerable<PickOrderListItemViewModel> MapSearchResultToItems(IEnumerable<PickOrderListModel> items)
    {
        return items.Select(item =>
        {
            var res = DependencyLocatorBase.Resolve<PickOrderListItemViewModel>();
            res.Model = item;
            res.ParentViewModel = this;

            return res;
        });
    }

    protected override async Task ActionAfterLoad(bool concat, IEnumerable<PickOrderListItemViewModel> concatItems)
    {
        await base.ActionAfterLoad(concat, concatItems);
        // Progress is fetched after the rows are shown and is not awaited, so the grid is not held
        // back by the progress call.
        LoadPickOrderProgress().Forget();
    }

    private async Task LoadPickOrderProgress()
    {
        // Only rows whose progress is not yet loaded are sent, so appended pages do not fetch
        // progress again for rows already filled in.
        var itemsToLoad = Items?.Where(x => !x.Model.IsProgressLoaded && x.Id.HasValue).ToList();
        if (itemsToLoad == null || itemsToLoad.Count == 0)
        {
            return;
        }

        var pickOrderIds = itemsToLoad.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).Distinct().ToList();
        if (pickOrderIds.Count == 0)
        {
            return;
        }

        try
        {
            // The current awaiting-PO vendor filter is passed along, so the progress figures can
            // reflect the vendors being filtered on.
            var progressData = await _service.LoadPickOrderProgress(pickOrderIds, Filter?.AwaitingPOVendorIds);
            
            if (progressData == null)
            {
                return;
            }

            var progressDict = progressData.ToDictionary(x => x.PickOrderId);

            foreach (var item in itemsToLoad)
            {
                if (item.Id.HasValue && progressDict.TryGetValue(item.Id.Value, out var progress))
                {
                    item.UpdateProgressInfo(progress);
                }
                else if (item.Id.HasValue)
                {
                    // A row missing from the response still gets an empty progress model, so every
                    // requested row receives an update.
                    item.UpdateProgressInfo(new PickOrderProgressModel());
                }
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Copies every filter control into Filter before a search. Chip lists contribute only their
    /// selected entries, and a null list leaves the matching filter field null.
    /// </summary>
    protected override void ApplySearchParams()
    {
        Filter.Tab = SelectedTab;

        Filter.Number = Number;
        Filter.Barcode = Barcode;

        // Leaving the Completed tab clears the date range, so dates in effect on Completed do not
        // carry over to the other tabs. The previous tab is updated only after this check, so the
        // comparison sees the tab the user left.
        if (_previousTab is PickOrderTabType.Completed && SelectedTab is not PickOrderTabType.Completed)
        {
            DateRange = null;
        }
        _previousTab = SelectedTab;

        Filter.DateFrom = DateRange?.StartDate;
        Filter.DateTo = DateRange?.EndDate;
        Filter.ShipDateFrom = ShipDateRange?.StartDate;
        Filter.ShipDateTo = ShipDateRange?.EndDate;

        Filter.WarehouseId = Warehouse?.Id;
        Filter.ShipOrderNumber = ShipOrderNumber;
        Filter.SaleOrderNumber = SaleOrderNumber;
        Filter.CustomerIds = SelectedCustomer?.Id.ToList();
        Filter.Memo = Memo;
        Filter.CarrierId = SelectedFilterCarrier?.Id;
        Filter.PickerIds = SelectedFilterPickers?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).Distinct().ToList();
        Filter.CheckerIds = SelectedFilterCheckers?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).Distinct().ToList();

        Filter.ZoneIds = Zones?.Where(x => x.Selected && x.Value.Id.HasValue)
            .Select(x => x.Value.Id.Value).ToList();

        Filter.CaseLooseTypes = CaseLooseTypes?.Where(x => x.Selected).Select(x => x.Value)
            .ToList();

        Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
        Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
        Filter.AwaitingPOVendorIds = AwaitingPOVendors?.Where(x => x.Selected && x.Value.Id.HasValue)
            .Select(x => x.Value.Id.Value).ToList();

        Filter.FullyScanned = FullyScanned;
        Filter.Printed = Printed;
        Filter.NotPrinted = NotPrinted;
        Filter.ShipOrderType = ShipOrderType;
        Filter.NoPicker = NoPicker;
        Filter.NoChecker = NoChecker;
        Filter.AttentionOnly = AttentionOnly;

        Filter.PickOrderLineStatuses = PickOrderLineStatuses?
            .Where(x => x.Selected)
            .Select(x => (int)x.Value.Id!.Value)
            .ToList();

        Filter.CheckerDisplayStatuses = CheckerDisplayStatuses?
            .Where(x => x.Selected)
            .Select(x => (int)x.Value.Id!.Value)
            .ToList();

        // The "no picker" and "no checker" switches replace any selected users with an empty list,
        // so those selections are ignored while the switch is on.
        if (NoPicker)
        {
            Filter.PickerIds = new List<long>();
        }

        if (NoChecker)
        {
            Filter.CheckerIds = new List<long>();
        }
    }

    /// <summary>
    /// A search by order number, ship order number, sale order number or barcode drops the date
    /// limits. Otherwise, the Completed tab with no dates gets DateTime.Today minus 30 days through
    /// today.
    /// </summary>
    private void ApplyFilterRules()
    {
        if (!string.IsNullOrEmpty(Filter.Number) || !string.IsNullOrEmpty(Filter.ShipOrderNumber) || !string.IsNullOrEmpty(Filter.SaleOrderNumber) || !string.IsNullOrEmpty(Filter.Barcode))
        {
            Filter.DateFrom = null;
            Filter.DateTo = null;
        }
        else if (SelectedTab == PickOrderTabType.Completed)
        {
            if (!Filter.DateFrom.HasValue && !Filter.DateTo.HasValue)
            {
                Filter.DateFrom = DateTime.Today.AddDays(-30);
                Filter.DateTo = DateTime.Today;
            }
        }
    }

    /// <summary>
    /// Pushes the filter dates back into the date picker. It replaces DateRange only when the dates
    /// differ and nulls it when the filter has none, so unchanged dates raise no notifications.
    /// </summary>
    private void SyncDateRangeFromFilter()
    {
        var currentStart = DateRange?.StartDate;
        var currentEnd = DateRange?.EndDate;

        if (Filter.DateFrom.HasValue || Filter.DateTo.HasValue)
        {
            if (currentStart != Filter.DateFrom || currentEnd != Filter.DateTo)
            {
                DateRange = new DateRange(Filter.DateFrom, Filter.DateTo);
            }
        }
        else if (currentStart.HasValue || currentEnd.HasValue)
        {
            DateRange = null;
        }
    }

    protected override async Task ClearFilter()
    {
        Number = null;
        Barcode = null;
        DateRange = null;
        ShipDateRange = null;
        Warehouse = null;
        ShipOrderNumber = null;
        SaleOrderNumber = null;
        SelectedCustomer = null;
        Memo = null;
        SelectedFilterCarrier = null;

        // Zone, vendor, line-status and checker chips are cleared through SetSelectionInternal,
        // while case/loose chips go through SetSelection. The last two lists are null-checked
        // because they exist only with the enhanced view.
        Zones.ForEach(x => x.SetSelectionInternal(false));
        CaseLooseTypes.ForEach(x => x.SetSelection(false));
        AwaitingPOVendors.ForEach(x => x.SetSelectionInternal(false));
        SelectedCategories = new ObservableCollection<NameDescriptionDto>();
        SelectedBrands = new ObservableCollection<NameDescriptionDto>();
        FullyScanned = false;
        Printed = false;
        NotPrinted = false;
        NoPicker = false;
        NoChecker = false;
        AttentionOnly = false;
        PickOrderLineStatuses?.ForEach(x => x.SetSelectionInternal(false));
        CheckerDisplayStatuses?.ForEach(x => x.SetSelectionInternal(false));

        ShipOrderType = null;

        _selectAll = false;
        RaisePropertyChanged(() => SelectAll);

        // The picker and checker filters are cleared only for users who hold the matching packing
        // search role. Other users keep whatever picker or checker filter was set.
        if (_securityManager.CurrentUser.Roles?.Contains(UserRoles.PackingPickOrderSearchPicker) == true)
        {
            SelectedFilterPickers = new ObservableRangeCollection<UserListItemDto>();
        }

        if (_securityManager.CurrentUser.Roles?.Contains(UserRoles.PackingPickOrderSearchChecker) == true)
        {
            SelectedFilterCheckers = new ObservableRangeCollection<UserListItemDto>();
        }

        // Searches once after every field is reset, instead of once for each change.
        await Search(true);
    }

    protected override void ShowEditDialog()
    {
        _navigationExplorer.ShowPickOrderEdit();
    }

    protected override void AttachEvents()
    {
        base.AttachEvents();

        // The list registers itself as the recipient, so pick order updates and absence changes
        // from elsewhere in the app reach these handlers.
        Messenger.Register<bool>(EventMessageTypes.PickOrderUpdated, OnPickOrderUpdated, this);
        Messenger.Register<bool>(EventMessageTypes.UserAbsenceChanged, OnUserAbsenceChanged, this);
    }

    private async void OnPickOrderUpdated(bool refresh)
    {
        if (refresh)
        {
            // Selected ids are captured before searching, because the search builds new row
            // objects. The same rows are checked again by id afterwards.
            var selectedIds = Items!.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id!.Value).ToList();
            
            await Search(true);
            await ReloadAssignDropdowns();

            if (selectedIds.Count > 0)
            {
                ReselectItems(selectedIds);
            }
        }
    }

    private async void OnUserAbsenceChanged(bool changed)
    {
        await ReloadAssignDropdowns();
    }

    /// <summary>
    /// Reloads the assign dropdowns from the server, so per-user figures stay current after
    /// assignments, splits or absence changes. Checker lists reload only with QC on.
    /// </summary>
    private async Task ReloadAssignDropdowns()
    {
        var pickerCounts = await _service.LoadPickerAssignedOrderCounts(true);
        AssignPickers = new ObservableRangeCollection<UserListItemDto>(pickerCounts);

        if (IsQCVerificationEnabled)
        {
            var checkerCounts = await _service.LoadCheckerAssignedOrderCounts(true);
            AssignCheckers = new ObservableRangeCollection<UserListItemDto>(checkerCounts);
        }
    }

    protected override async Task<bool> InitColumnPicker()
    {
        var options = new List<ColumnSelectorItemViewModel>();

        // AddColumn registers a grid column by its key. The optional visibility and display-name
        // functions are stored rather than called, so they are read again whenever the selector
        // refreshes, following the current tab and settings.
        void AddColumn(string name, Func<bool>? isVisible = null, Func<string>? displayName = null)
        {
            var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map(name, true, isVisible, displayName);
            options.Add(column);
        }

        AddColumn("Date");

        AddColumn("Ship Date");

        AddColumn("Number", null, () => "PC #");

        AddColumn("SHO #");

        AddColumn("SHO Sub-Status", null, () => "SHO Status");

        // The checker column follows ShowCheckerStatusColumn, so it appears only on the Checking
        // and Picked tabs with the enhanced view and QC both on.
        AddColumn("Checker Status",
            () => ShowCheckerStatusColumn,
            () => PickOrderFormBuilderSettings?.PickerCheckerStatusColumn?.DisplayName ?? "Checker Status");

        AddColumn("Memo");

        AddColumn("Customer");

        AddColumn("Remaining to Pick / Pick Progress",
            () => PickOrderFormBuilderSettings?.RemainingToPickProgressColumn?.DisplayOnUi ?? true,
            () => PickOrderFormBuilderSettings?.RemainingToPickProgressColumn?.DisplayName ?? "Remaining to Pick / Pick Progress");

        AddColumn("Package", null, () => "Pallets");

        AddColumn("Picker",
            () => PickOrderFormBuilderSettings?.PickerCheckerStatusColumn?.DisplayOnUi ?? true,
            () => PickerColumnHeader);

        AddColumn("Awaiting PO",
            () => PickOrderFormBuilderSettings?.AwaitingPOColumn?.DisplayOnUi ?? true,
            () => PickOrderFormBuilderSettings?.AwaitingPOColumn?.DisplayName ?? "Awaiting PO");

        AddColumn("Zone");

        AddColumn("Total Boxes");

        // The picked date is shown only on the Picked and Completed tabs.
        AddColumn("Picked Date",
            () => SelectedTab == PickOrderTabType.Picked || SelectedTab == PickOrderTabType.Completed);

        AddColumn("Brand",
            ShowBrandsColumn,
            () => PickOrderFormBuilderSettings.Brand.DisplayName);

        AddColumn("Category", ShowCategoryColumn);

        AddColumn("Carrier",
            () => PickOrderFormBuilderSettings?.Carrier?.DisplayOnUi ?? true,
            () => PickOrderFormBuilderSettings?.Carrier?.DisplayName ?? "Carrier");

        AddColumn("Store",
            () => PickOrderFormBuilderSettings?.Store?.DisplayOnUi ?? true,
            () => PickOrderFormBuilderSettings?.Store?.DisplayName ?? "Store");

        // "PickList" is the key under which the column selector stores this grid's layout.
        return await ColumnSelector.Init(options, "PickList");
    }

    /// <summary>
    /// Paged lookup for the warehouse picker. Skip 0 starts a new list, a later page is appended,
    /// and the result tells the caller whether the page had any rows.
    /// </summary>
    private async Task<bool> SearchWarehouses(SearchFilterModel filter)
    {
        var objs = await _warehouseService.Search(filter.GetNameFilter(), false, false, true);

        if (filter.Skip == 0)
        {
            Warehouses = new ObservableRangeCollection<WarehouseDto>(objs);
        }
        else
        {
            _warehouses.AddRange(objs);
        }
        return objs.Any();
    }

    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        // Customers are searched with the same display-name choice the orders use, so the names in
        // the dropdown match the grid.
        var customers = await _customerService.SearchCustomersByName(filter, returnCustomerDisplayName: ShowCustomerDisplayName);

        if (filter.Skip == 0)
        {
            Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
        }
        else
        {
            _customers.AddRange(customers);
        }

        return customers.Any();
    }

    /// <summary>
    /// Assign is enabled when at least one row is checked and at least one picker or checker is
    /// chosen. Choosing only checkers is enough.
    /// </summary>
    private bool CanAssign(object param)
    {
        if (Items is null || Items.Count == 0)
        {
            return false;
        }

        var hasSelectedItems = Items.Any(x => x.Selected);
        if (!hasSelectedItems)
        {
            return false;
        }

        var hasPickers = SelectedAssignPickers is not null && SelectedAssignPickers.Any();
        var hasCheckers = SelectedAssignCheckers is not null && SelectedAssignCheckers.Any();

        return hasPickers || hasCheckers;
    }

    /// <summary>
    /// Merging needs two or more checked rows with ids, all in the same warehouse. Three rows in
    /// warehouses 5, 5 and 7 make two groups, so it is disabled. A null Items gives a null count,
    /// which does not compare as greater than 1.
    /// </summary>
    private bool CanMergePickOrders()
    {
        var hasMultipleSelected = Items?.Count(x => x.Id.HasValue && x.Selected) > 1;

        if (hasMultipleSelected)
        {
            return Items?.Where(x => x.Id.HasValue && x.Selected)
                    .GroupBy(x => x.Model.WarehouseId)
                    .Count() == 1;
        }

        return false;
    }

    private async Task ScanPickOrder()
    {
        if (SelectedModel.Id.HasValue)
        {
            // The dialog reads the pick order id from ViewParams, so the id must be stored before
            // the dialog is shown. The list is refreshed once the dialog call returns.
            ViewParams["Id"] = SelectedModel.Id.Value;
            _navigationExplorer.ShowScanShippingItemsDialog();
            await RefreshData();
        }
    }

    private bool CanScanPickOrder() => SelectedModel != null;

    private async Task MergePickOrders()
    {
        var pickOrderIds = Items.Where(x => x.Selected).Select(x => x.Model.Id.Value).ToList();

        if (pickOrderIds.Count > 1)
        {
            // The merge goes through a PickOrderService instance resolved from the container
            // rather than the injected _service.
            var service = DependencyLocatorBase.Resolve<PickOrderService>();
            var mergeSelectedPickOrderId = await service.Merge(pickOrderIds);

            await Search(true);

            // When the merge returns an id, the list is refreshed first and then the edit view
            // opens for that pick order.
            if (mergeSelectedPickOrderId is not null)
            {
                ViewParams["Id"] = mergeSelectedPickOrderId;
                _navigationExplorer.ShowPickOrderEdit();
            }
        }
    }

    private async Task<bool> AssignToOrders(object param)
    {
        var pickerIds = SelectedAssignPickers?
            .Where(x => x.Id.HasValue)
            .Select(x => x.Id!.Value)
            .Distinct()
            .ToList();

        var checkerIds = SelectedAssignCheckers?
            .Where(x => x.Id.HasValue)
            .Select(x => x.Id!.Value)
            .Distinct()
            .ToList();

        // The server call assigns every chosen picker and checker to every checked pick order. The
        // checked ids are read again afterwards so they can be re-checked after the search
        // rebuilds the rows.
        var pickOrderIds = Items.Where(x => x.Selected).Select(x => x.Model.Id!.Value).ToList();

        await _service.AssignPickersAndCheckers(pickOrderIds, pickerIds, checkerIds);

        var selectedOrderIds = Items.Where(x => x.Selected).Select(x => x.Model.Id!.Value).ToList();

        await Search(true);
        await ReloadAssignDropdowns();

        if (selectedOrderIds.Count > 0)
        {
            ReselectItems(selectedOrderIds);
            // Re-checking rows does not update the select-all box by itself, so CheckSelectAll
            // recomputes it and re-raises the totals.
            CheckSelectAll();
        }

        return true;
    }

    private void ReselectItems(List<long> pickOrderIds)
    {
        foreach (var item in Items.Where(x => x.Id.HasValue && pickOrderIds.Contains(x.Id.Value)))
        {
            // SelectInternal changes selection without the selection callbacks of the normal path,
            // so restoring many rows does not set off repeated searches.
            item.SelectInternal(true);
        }
    }

    private bool CanBulkPrintReport(BaseChildControl window)
    {
        return Items?.Any(x => x.Selected) == true;
    }

    /// <summary>
    /// Prints one pick report covering the ship orders behind the checked pick orders, then marks
    /// those pick orders as printed.
    /// </summary>
    public async Task<bool> MergeBulkPrintReport(BaseChildControl window)
    {
        var shippingOrderIds = Items?
            .Where(x => x.Selected && x.ShipOrders != null)
            .SelectMany(x => x.ShipOrders!)
            .Where(x => x.Id.HasValue)
            .Select(x => x.Id!.Value)
            .ToList();

        await _shipOrderPrintService.PrintPickReportByShipOrderIds(window, shippingOrderIds);

        var selectedOrderIds = GetSelectedOrderIds();
        await MarkPrintedAfterPrint(selectedOrderIds);

        return true;
    }

    private async Task<bool> BulkPrintReport(BaseChildControl window)
    {
        var selectedOrderIds = GetSelectedOrderIds();
        if (selectedOrderIds.Count == 0)
        {
            return false;
        }

        // Prints the checked pick orders by id and then marks them printed. With nothing checked
        // it returns false and prints nothing.
        await _pickOrderPrintService.PrintReportByIds(window, selectedOrderIds, false);

        await MarkPrintedAfterPrint(selectedOrderIds);

        return true;
    }

    /// <summary>
    /// After a print, the checked rows are flagged as printed in place and the selection is
    /// cleared, without a reload.
    /// </summary>
    private async Task MarkPrintedAfterPrint(IList<long> ids)
    {
        if (ids.Count == 0)
        {
            return;
        }

        try
        {
            await _service.MarkAsPrinted(ids);
            SetSelectedPrintedStatus(true);
            ClearSelection();
        }
        catch
        {
            // Ignore errors when mark as printed fails
        }
    }

    /// <summary>
    /// Opens the user editor as a new record, pre-filled with the typed name. A returned user of
    /// type User is put first in both picker lists and added to the picker assignment selection.
    /// </summary>
    private void AddNewUser(string name)
    {
        ViewParams["Id"] = null;
        ViewParams["AddNewSearch"] = name;
        var newUser = _navigationExplorer.ShowUserEditDialog().GetOutputResult<UserModel>();
        if (newUser != null && newUser.Type == UserType.User)
        {
            var userToAdd = new UserListItemDto { Id = newUser.Id, Name = newUser.Name, Email = newUser.Email };
            AssignPickers.Insert(0, userToAdd);
            FilterPickers.Insert(0, userToAdd);
            SelectedAssignPickers.Add(userToAdd);
        }
    }

    /// <summary>
    /// Tells the shared search dialog through ViewParams that it should look for pick orders.
    /// </summary>
    private void OpenSearchOrder()
    {
        ViewParams["OrderType"] = BusinessObjectType.PickOrder;
        _navigationExplorer.ShowSearchOrderDialog();
    }

    public void SelectionChanged()
    {
    }

    public Task ItemChanged()
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Any change reported by a child chip starts a new search, which is not awaited.
    /// </summary>
    public void CheckSelection()
    {
        Search().Forget();
    }

    public void CheckSelectAll()
    {
        // All returns true for an empty Items, so an empty list shows select-all as checked.
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);

        RaisePropertyChanged(nameof(TotalPickOrders));
        RaisePropertyChanged(nameof(TotalShipOrders));
        RaisePropertyChanged(nameof(TotalQty));
        RaisePropertyChanged(nameof(TotalPallets));
        RaisePropertyChanged(nameof(TotalCartons));
        RaisePropertyChanged(nameof(TotalWeight));
        RaisePropertyChanged(nameof(TotalCBM));
    }

    private bool ShowBrandsColumn()
    {
        return UseBrands;
    }

    private bool ShowCategoryColumn()
    {
        return UseCategories;
    }

    /// <summary>
    /// Same paging rule as the warehouse and customer lookups: the first page replaces Carriers,
    /// and later pages are appended.
    /// </summary>
    private async Task<bool> SearchCarriersByName(SearchFilterModel filter)
    {
        var objs = (await _carrierService.Search(filter.GetNameFilter(), null)).ToList();

        if (filter.Skip == 0)
        {
            Carriers = new ObservableRangeCollection<CarrierDto>(objs);
        }
        else
        {
            _carriers.AddRange(objs);
        }

        return objs.Any();
    }

    private async Task UpdateSubStatus()
    {
        // GetSelectedItems falls back to the focused row when nothing is checked, so the action
        // still works on a single highlighted order.
        var selectedItems = GetSelectedItems();
        if (selectedItems == null || selectedItems.Count == 0 || !SelectedSubStatus.HasValue)
        {
            return;
        }

        var subStatus = SelectedSubStatus.Value;

        // The Ready to Pick move goes through UrgentMoveToReadyToPick with only the first selected
        // order's id. Any other sub-status moves every selected order through one bulk
        // MoveToInProcess request.
        if (subStatus == PickOrderTabType.NewWithPOAssigned)
        {
            await _service.UrgentMoveToReadyToPick(selectedItems.First().Id!.Value);
        }
        else
        {
            var request = new BulkUpdatePickOrderStatusRequest
            {
                PickOrderIds = selectedItems.Select(i => i.Model.Id!.Value).ToList()
            };
            await _service.MoveToInProcess(request);
        }

        await RefreshData();
    }

    private bool CanUpdateSubStatus()
    {
        return SelectedSubStatus.HasValue && HasSelectedItems();
    }

    /// <summary>
    /// Matches GetSelectedItems: checked rows count, and without any the focused row counts.
    /// </summary>
    private bool HasSelectedItems()
    {
        if (Items is null || Items.Count == 0)
        {
            return false;
        }
        if (Items.Count(x => x.Selected) > 0)
        {
            return true;
        }
        return SelectedModel is not null;
    }

    private IList<PickOrderListItemViewModel> GetSelectedItems()
    {
        if (Items is null || Items.Count == 0)
        {
            return new List<PickOrderListItemViewModel>();
        }

        var selectedItems = Items.Where(x => x.Selected).ToList();
        if (selectedItems.Count == 0 && SelectedModel != null)
        {
            selectedItems.Add(SelectedModel);
        }

        return selectedItems;
    }

    /// <summary>
    /// Pick &amp; Ship and Bulk Pick open the same dialog with the checked ids. Only the
    /// NeedToShipAfterPick flag and the title differ.
    /// </summary>
    private async Task PickAndShip()
    {
        var selectedItems = Items.Where(x => x.Selected && x.Model?.Id != null).Select(x => x.Model.Id.Value).ToList();

        ViewParams["InputModel"] = selectedItems;
        ViewParams["NeedToShipAfterPick"] = true;
        _navigationExplorer.BulkPickAndShipPickOrdersDialog("Bulk Pick & Ship");
        await RefreshData();
    }

    private async Task BulkPick()
    {
        var selectedItems = Items.Where(x => x.Selected && x.Model?.Id != null).Select(x => x.Model.Id.Value).ToList();

        ViewParams["InputModel"] = selectedItems;
        ViewParams["NeedToShipAfterPick"] = false;
        _navigationExplorer.BulkPickAndShipPickOrdersDialog("Bulk Pick");
        await RefreshData();
    }

    private bool CanPick()
    {
        if (Items is null)
        {
            return false;
        }
        return Items.Count(x => x.Selected) > 0;
    }

    private bool CanBulkSplit()
    {
        if (Items is null)
        {
            return false;
        }
        return Items.Any(x => x.Selected);
    }

    /// <summary>
    /// Unlike most actions here, ViewParams["Id"] carries a list of ids, and the tab key tells the
    /// split dialog which tab it was opened from.
    /// </summary>
    private async Task BulkSplit()
    {
        var selectedItems = Items.Where(x => x.Selected).ToList();

        if (selectedItems is [])
        {
            return;
        }

        var ids = selectedItems.Select(x => x.Id!.Value).ToList();

        ViewParams["Id"] = ids;
        ViewParams[ViewParamsDefaultKeys.Tab] = PickOrderTabType.NewWithPOAssigned;
        var splitResult = _navigationExplorer.BulkSplitPickOrderDialog().GetOutputResult<bool>();

        // The list and dropdowns reload only when the dialog reports that a split happened.
        if (splitResult)
        {
            await Search(true);
            await ReloadAssignDropdowns();
        }
    }

    private void ShowCustomerQuickView(NameDto model)
    {
        if (!model.Id.HasValue)
        {
            return;
        }

        // The other quick-view panels are hidden first, so only one panel is open at a time. The
        // same pattern is used in OpenRelatedOrder and ShowPickOrderQuickView.
        PickOrderQuickViewDetailedPanel.IsVisiblePanel = false;
        ShipOrderQuickViewDetailedPanel.IsVisiblePanel = false;
        CustomerQuickViewDetailedPanel.Show(model.Id.Value);
    }

    /// <summary>
    /// The popup opens only when the model has detailed fulfillment rows to show. A null model or
    /// empty details leaves it closed.
    /// </summary>
    private void ShowFulfillmentInfo(ShipOrderFulfillmentModel model)
    {
        if (model is null)
            return;

        if (model.DetailedInfo is null || model.DetailedInfo.Count == 0)
            return;

        CurrentFulfillmentOrderInfo =
            new ObservableRangeCollection<ShipOrderFulfillmentOrderInfoDto>(model.DetailedInfo);

        ShowFulfillmentPopup = true;
    }

    /// <summary>
    /// With nothing checked, only the clicked row is marked. With any rows checked, the whole
    /// checked set is marked instead, whether or not the clicked row is among them, and the checks
    /// are then cleared.
    /// </summary>
    public async Task MarkAsPrintedForItem(PickOrderListItemViewModel item)
    {
        var selectedOrderIds = GetSelectedOrderIds();

        if (selectedOrderIds.Count == 0 && item.Id.HasValue)
        {
            await _service.MarkAsPrinted(new List<long>() { item.Id.Value });
            SetItemPrintedStatus(item, true);
        }
        else
        {
            await _service.MarkAsPrinted(selectedOrderIds);
            SetSelectedPrintedStatus(true);
            ClearSelection();
        }
    }

    /// <summary>
    /// Mirrors MarkAsPrintedForItem, with the same choice between the clicked row and the checked
    /// set, but clears the printed flag.
    /// </summary>
    public async Task MarkAsNotPrintedForItem(PickOrderListItemViewModel item)
    {
        var selectedOrderIds = GetSelectedOrderIds();

        if (selectedOrderIds.Count == 0 && item.Id.HasValue)
        {
            await _service.MarkAsNotPrinted(new List<long>() { item.Id.Value });
            SetItemPrintedStatus(item, false);
        }
        else
        {
            await _service.MarkAsNotPrinted(selectedOrderIds);
            SetSelectedPrintedStatus(false);
            ClearSelection();
        }
    }

    public IList<long> GetSelectedOrderIds()
    {
        return Items!
            .Where(x => x.Selected && x.Id.HasValue)
            .Select(x => x.Id!.Value)
            .ToList();
    }

    /// <summary>
    /// Updates the flag on the row's model and raises Printed on the row, so the grid changes
    /// without a server reload.
    /// </summary>
    private void SetItemPrintedStatus(PickOrderListItemViewModel item, bool printed)
    {
        if (item.Model != null)
        {
            item.Model.Printed = printed;
            item.RaisePropertyChanged(() => item.Printed);
        }
    }

    private void SetSelectedPrintedStatus(bool printed)
    {
        var selectedItems = Items!.Where(x => x.Selected).ToList();
        foreach (var item in selectedItems)
        {
            SetItemPrintedStatus(item, printed);
        }
    }

    private void ClearSelection()
    {
        _selectAll = false;
        RaisePropertyChanged(() => SelectAll);
        Items!.ForEach(x => x.SelectInternal(false));
    }

    /// <summary>
    /// Related ship orders open in the ship order quick-view panel. Any other business object type
    /// is handed to the transaction navigation helper to open.
    /// </summary>
    private void OpenRelatedOrder(INameModel dto)
    {
        if (dto is null || dto.Id is null)
        {
            return;
        }

        if (dto.BusinessObjectType == BusinessObjectType.ShipOrder)
        {
            this.PickOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            this.CustomerQuickViewDetailedPanel.IsVisiblePanel = false;
            this.ShipOrderQuickViewDetailedPanel.Show((long)dto.Id!);
        }
        else
        {
            _transactionNavigationHelper.OpenTransaction(dto!.BusinessObjectType, (long)dto!.Id);
        }
    }

    /// <summary>
    /// Toggling is enabled only when every checked row has the same QC-required value. A mix of
    /// true and false rows disables it, because one flip could not apply to all.
    /// </summary>
    private bool CanToggleQcRequired()
    {
        var selectedItems = Items?.Where(x => x.Selected).ToList();
        if (selectedItems == null || selectedItems.Count == 0)
        {
            return false;
        }

        var firstValue = selectedItems.First().IsQcRequired;
        return selectedItems.All(x => x.IsQcRequired == firstValue);
    }

    /// <summary>
    /// Flips QcRequired on every selected row (they share one value, see CanToggleQcRequired) and
    /// reloads the list when the server accepts it.
    /// </summary>
    private async Task ToggleQcRequired()
    {
        var selectedItems = Items?.Where(x => x.Selected && x.Id.HasValue).ToList();
        if (selectedItems == null || selectedItems.Count == 0)
        {
            return;
        }

        var model = new UpdateQcRequiredModel
        {
            PickOrderIds = selectedItems.Select(x => x.Id!.Value).ToList(),
            IsQcRequired = !selectedItems.First().IsQcRequired
        };

        if (await _service.UpdateQcRequired(model))
        {
            await RefreshData();
        }
    }

    private void ShowPickOrderQuickView(PickOrderListItemViewModel item)
    {
        if (item?.Id == null)
        {
            return;
        }

        CustomerQuickViewDetailedPanel.IsVisiblePanel = false;
        ShipOrderQuickViewDetailedPanel.IsVisiblePanel = false;
        PickOrderQuickViewDetailedPanel.Show(item.Id.Value);
    }

    /// <summary>
    /// Sends a null second argument to MarkAttentionNeeded and reloads only when the server returns
    /// true. RemoveAttentionNeededForItem below follows the same pattern.
    /// </summary>
    public async Task MarkAttentionNeededForItem(PickOrderListItemViewModel item)
    {
        if (item?.Id == null)
        {
            return;
        }

        if (await _service.MarkAttentionNeeded(item.Id.Value, null))
        {
            await RefreshData();
        }
    }

    public async Task RemoveAttentionNeededForItem(PickOrderListItemViewModel item)
    {
        if (item?.Id == null)
        {
            return;
        }

        if (await _service.RemoveAttentionNeeded(item.Id.Value))
        {
            await RefreshData();
        }
    }
}
