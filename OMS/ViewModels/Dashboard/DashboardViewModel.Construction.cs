/*
 * Sets up the dashboard view model and loads the data for the tab the user is on. The constructor
 * stores the injected services and detail-panel view models, creates the POS and sales-rep block
 * collections, and prepares the per-tab load flags. InitializeInternal then reads company
 * settings, report dictionary settings and the Color and Size dynamic dictionaries to decide which
 * blocks to hide. It also turns the current user's roles into permission flags and initializes the
 * revenue panel, the base class, the blocks, the default tab and the customer types, and registers
 * a hotkey. Assigning SelectedTab starts ChangeTab, which loads a tab's data only while its flag
 * in _initializeTabState is false, whereas RefreshDataInternal reloads the selected tab every
 * time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using DevExpress.Xpf.Scheduling;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Controls.Helpers.HotKeys;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Enums;
using OMS.Domain.Models.Filter;
using OMS.Helpers.Security;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dashboard;
using OMS.Models.Shared.Dashboard.BlockModels;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Reports.ARSummary;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Dashboard.DetailedPanels;
using OMS.ViewModels.Dashboard.ECommerce;
using OMS.ViewModels.Dashboard.ECommerce.DetailedPanels;
using OMS.ViewModels.Dashboard.Sales;
using OMS.ViewModels.Dashboard.SalesReps;
using OMS.Core.Base;
using OMS.Remote;
using OMS.ViewModels.Reports;
using OMS.Navigation;
using OMS.ViewModels.Dashboard.Quickbooks;
using OMS.ECommerce.Models.Channel;
using OMS.Reports.Client.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Extensions;
using OMS.ViewModels.Reports.Commands;
using OMS.Utils;
using OMS.Core;
using System.Windows;
using DevExpress.Xpf.Core;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Dashboard.Onboarding;
using OMS.ViewModels.Dashboard.Onboarding.DetailedPanels;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;

namespace OMS.ViewModels.Dashboard
{
    public partial class DashboardViewModel : BaseViewModel, ICustomerReportViewModel
    {
        /// <summary>
        /// Services and helpers injected through the constructor; they are readonly, so they are
        /// assigned once and never replaced.
        /// </summary>
        private readonly DashboardService _dashboardService;
        private readonly ReportDataSourceService _reportService;
        private readonly WarehouseService _warehouseService;
        private readonly SalesRepresentativeService _salesRepService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly SecurityManager _securityManager;
        private readonly ISalesRepFilterRestrictionHelper _salesRepFilterRestrictionHelper;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly LayoutManagerService<IList<long>> _layoutManagerService;
        private readonly CustomerService _customerService;
        private readonly CustomerTypeService _customerTypeService;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly ECommerceChannelService _eCommerceChannelService;
        private readonly HotKeysService _hotKeysService;
        private readonly PresetSubCustomersOnReportsCommand _presetSubCustomersOnReportsCommand;
        private readonly IAppConfig _appConfig;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        private readonly DialogHelper _dialogHelper;

        private ObservableCollection<WarehouseDto> _filterWarehouses;
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
        private ObservableRangeCollection<CustomerTypeDto> _selectedCustomerTypes;
        private DashboardTabMenu _selectedTab;
        /// <summary>
        /// Holds one flag per tab and is read with the indexer in ChangeTab, so every tab that
        /// ChangeTab checks needs an entry or the lookup throws KeyNotFoundException; when a tab's
        /// flag is true, ChangeTab skips reloading it.
        /// </summary>
        private Dictionary<DashboardTabMenu, bool> _initializeTabState;

        /// <summary>
        /// _dateRange comes from SetDateRange and _salesRepDateRange from SetCurrentMonth in
        /// InitializeInternal; both fields are written directly, so no change notification is
        /// raised at that point.
        /// </summary>
        private DateRange _dateRange;
        private DateRange _salesRepDateRange;
        private WarehouseDto _selectedFilterWarehouse;
        private CustomerShortDto _selectedCustomer;
        private bool _advancedSearch;
        private bool _canCheckWarehouseSelection;
        private bool _withNoCustomerTypes;
        private bool _canViewOtherStoresOnSalesReps;
        private bool _viewAll;
        private bool _hideExcludeItems;
        /// <summary>
        /// Company settings loaded first in InitializeInternal, because HideExcludeItemsByDefault
        /// is read from them later in the same method.
        /// </summary>
        private CompanySettingsDto _settings;
        private bool _showCost;
        private bool _includeProformaInvoices;
        private bool _excludeInReviewInvoices;

        private ObservableCollection<DashboardECommerceGroupBlockViewModel> _eCommerceGroupBlocks;
        private ObservableCollection<ECommerceChannelListItemDto> _channels;

        private ObservableCollection<OnboardingBlockViewModel> _onboardingBlocks;
        private ObservableCollection<DashboardPosGroupBlockViewModel> _posBlocks;
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
        private ObservableCollection<WarehouseDto> _warehouses;
        private const string LayoutManagerTableId = "DashboardPosForm";

        private QuickbooksBlockViewModel _quickbooksBlockViewModel;

        protected CancellationTokenSource SalesCancellationTokenSource;

        private DashboardSalesByItemDictionariesViewModel _salesByItemClassBlock;
        private DashboardSalesByItemDictionariesViewModel _salesByDepartmentsBlock;
        private DashboardSalesByItemDictionariesViewModel _salesByBrandsBlock;
        private DashboardSalesByItemDictionariesViewModel _salesByCategoriesBlock;
        private DashboardSalesByItemDictionariesViewModel _salesByColorBlock;
        private DashboardSalesByItemDictionariesViewModel _salesBySizeBlock;

        private DashboardDailySalesViewModel _dailySalesLast30Days;
        private DashboardDailyPaymentsViewModel _dailyPaymentsLast30Days;
        private IList<RevenueBlockViewModel> _revenueBlocks;

        private DashboardBlockViewModel _selectedBlock;
        private DashboardBlockViewModel _selectedSecondaryBlock;

        private DashboardBlockViewModel<IList<DashboardOrderStatsItemDto>> _openDraftSaleOrdersBlockViewModel;
        private DashboardBlockViewModel<IList<DashboardOrderStatsItemDto>> _openSaleOrdersBlockViewModel;
        private DashboardBlockViewModel<SaleOrderStatsModel> _saleOrderStatsBlockViewModel;
        private DashboardBlockViewModel<ARSummaryInfoDtoTotals> _arAgingSummaryBlockViewModel;

        private bool _hideBrands;
        private bool _hideCategories;
        private bool _hideItemClasses;
        private bool _hideDepartments;
        private bool _hideColors;
        private bool _hideSizes;
        /// <summary>
        /// Becomes true only when all six dictionary hide flags are true, as computed in
        /// InitializeInternal.
        /// </summary>
        private bool _hideAllDictionaries;
        private DashboardDailySalesOrdersViewModel _dailyDraftSalesOrdersLast30Days;
        private DashboardDailySalesOrdersViewModel _dailyProcessedSalesOrdersLast30Days;
        /// <summary>
        /// Names of the Color and Size dynamic dictionaries; they stay null when the matching
        /// dictionary is not returned, and the matching hide flag is then true.
        /// </summary>
        private string _colorDictionaryName;
        private string _sizeDictionaryName;

        private ObservableCollection<DashboardSalesRepGroupBlockViewModel> _salesRepBlocks;
        private ObservableRangeCollection<SalesRepresentativeDto> _salesReps;
        private ObservableRangeCollection<SalesRepresentativeDto> _selectedSalesReps;
        private ObservableRangeCollection<SalesRepresentativeDto> _altSalesReps;
        private ObservableRangeCollection<SalesRepresentativeDto> _selectedAltSalesReps;
        private bool _canCheckSalesRepsSelection;
        private bool _canChangeSalesRep;
        private const string LayoutManagerSalesRepTableId = "DashboardSalesRepsForm";

        protected CancellationTokenSource ShippingCancellationTokenSource;
        private DateRange _statusInfoDateRange;
        private ObservableRangeCollection<DeliveryStatusDashboardModel> _shippingStatusesInfo;

        /// <summary>
        /// This is the only flag here given a non-default initial value, so alternative sales reps
        /// can be changed until other code sets it to false.
        /// </summary>
        private bool _canChangeAltSalesRep = true;

        /// <summary>
        /// The two block collections are created empty here; the other collections and the date
        /// ranges stay null until initialization or other code assigns them.
        /// </summary>
        public DashboardViewModel(NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams,
            DashboardService dashboardService,
            ReportDataSourceService reportDataSourceService,
            WarehouseService warehouseService,
            SalesRepresentativeService salesRepresentativeService,
            ISalesRepFilterRestrictionHelper salesRepFilterRestrictionHelper,
            SecurityManager securityManager,
            LayoutManagerService<IList<long>> layoutManagerService,
            NavigationExplorer navigationExplorer,
            CompanySettingsProvider companySettingsProvider,
            CustomerService customerService,
            CustomerTypeService customerTypeService,
            DashboardRevenueDetailedPanelViewModel dashboardRevenueDetailedPanel,
            DashboardOnboardingDetailPanelViewModel dashboardOnboardingDetailPanel,
            IFormBuilderSettingsManager formBuilderSettingsManager,
            ECommerceChannelService eCommerceChannelService,
            ECommerceDetailedPanelViewModel eCommerceDetailedPanelViewModel,
            HotKeysService hotKeysService,
            PresetSubCustomersOnReportsCommand presetSubCustomersOnReportsCommand,
            IAppConfig appConfig,
            QuickbooksDetailedPanelViewModel quickbooksDetailedPanelViewModel,
            DialogHelper dialogHelper,
            DynamicDictionaryService dynamicDictionaryService,
            ECommerceOrderDetailedPanelViewModel eCommerceOrderDetailedPanelViewModel,
            QuickbooksOrdersDetailedPanelViewModel quickbooksOrdersDetailedPanelViewModel) : base(navigationManager, messenger, viewParams)
        {
            _dashboardService = dashboardService;
            _reportService = reportDataSourceService;
            _warehouseService = warehouseService;
            _salesRepService = salesRepresentativeService;
            _posBlocks = new ObservableCollection<DashboardPosGroupBlockViewModel>();
            _salesRepBlocks = new ObservableCollection<DashboardSalesRepGroupBlockViewModel>();
            _securityManager = securityManager;
            _salesRepFilterRestrictionHelper = salesRepFilterRestrictionHelper;
            _layoutManagerService = layoutManagerService;
            _navigationExplorer = navigationExplorer;
            _companySettingsProvider = companySettingsProvider;
            _customerService = customerService;
            _customerTypeService = customerTypeService;
            _formBuilderSettingsManager = formBuilderSettingsManager;
            _eCommerceChannelService = eCommerceChannelService;
            _dialogHelper = dialogHelper;

            // The detail-panel view models are exposed as properties, and the revenue panel is
            // initialized later in InitializeInternal before base initialization runs.
            DashboardRevenueDetailedPanel = dashboardRevenueDetailedPanel;
            DashboardOnboardingDetailPanel = dashboardOnboardingDetailPanel;
            ECommerceDetailedPanelViewModel = eCommerceDetailedPanelViewModel;
            QuickbooksDetailedPanelViewModel = quickbooksDetailedPanelViewModel;
            QuickbooksOrdersDetailedPanelViewModel = quickbooksOrdersDetailedPanelViewModel;

            InitializeTabState();

            _appConfig = appConfig;
            _dynamicDictionaryService = dynamicDictionaryService;

            _hotKeysService = hotKeysService;
            _presetSubCustomersOnReportsCommand = presetSubCustomersOnReportsCommand;
            ECommerceOrderDetailedPanelViewModel = eCommerceOrderDetailedPanelViewModel;
        }

        #region Commands

        /// <summary>
        /// Each command getter passes GetAsyncCommand or GetCommand a lambda naming the property
        /// itself together with the handler method, and the expression-bodied getter makes that
        /// call on every read.
        /// </summary>
        public SimpleAsyncDelegateCommand ClearCommand => GetAsyncCommand(() => ClearCommand, Clear);

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchFilterWarehouseByNameCommand => GetAsyncCommand(() => SearchFilterWarehouseByNameCommand, SearchFilterWarehouses);

        public SimpleAsyncDelegateCommand SearchCommand => GetAsyncCommand(() => SearchCommand, Search);

        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

        public SimpleAsyncDelegateCommand ExportPdfCommand => GetAsyncCommand(() => ExportPdfCommand, ExportPdf);

        public DelegateCommand OpenCustomersCommand => GetCommand(() => OpenCustomersCommand, OpenCustomers);

        public DelegateCommand OpenExcludedItemsCommand => GetCommand(() => OpenExcludedItemsCommand, OpenExcludedItems);

        public SimpleAsyncDelegateCommand ToggleECommerceTabCommand => GetAsyncCommand(() => ToggleECommerceTabCommand, ToggleECommerceTab);

        public SimpleAsyncDelegateCommand ToggleQuickbooksTabCommand => GetAsyncCommand(() => ToggleQuickbooksTabCommand, ToggleQuickbooksTab);

        #endregion

        #region Properties

        /// <summary>
        /// The setters in this region store the value and then raise PropertyChanged, so bindings
        /// see the new value.
        /// </summary>
        public DateRange DateRange { get => _dateRange; set { _dateRange = value; RaisePropertyChanged(nameof(DateRange)); } }

        /// <summary>
        /// Read-only for bindings, and it never raises a notification here; the current-month range
        /// is written only through the field.
        /// </summary>
        public DateRange SalesRepDateRange => _salesRepDateRange;

        public bool ViewAll { get => _viewAll; set { _viewAll = value; RaisePropertyChanged(nameof(ViewAll)); } }

        public bool ShowCost { get => _showCost; set { _showCost = value; RaisePropertyChanged(nameof(ShowCost)); } }

        public bool HideExcludeItems { get => _hideExcludeItems; set { _hideExcludeItems = value; RaisePropertyChanged(nameof(HideExcludeItems)); } }

        public bool IncludeProformaInvoices { get => _includeProformaInvoices; set { _includeProformaInvoices = value; RaisePropertyChanged(nameof(IncludeProformaInvoices)); } }

        public bool ExcludeInReviewInvoices { get => _excludeInReviewInvoices; set { _excludeInReviewInvoices = value; RaisePropertyChanged(nameof(ExcludeInReviewInvoices)); } }

        /// <summary>
        /// Has no setter; ChangeTab clears the backing field when the tab is neither Sales nor
        /// SalesByRep, without raising a notification.
        /// </summary>
        public bool AdvancedSearch => _advancedSearch;

        public bool CanCheckWarehouseSelection { get => _canCheckWarehouseSelection; set { _canCheckWarehouseSelection = value; RaisePropertyChanged(nameof(CanCheckWarehouseSelection)); } }

        public ObservableCollection<WarehouseDto> FilterWarehouses { get => _filterWarehouses; set { _filterWarehouses = value; RaisePropertyChanged(nameof(FilterWarehouses)); } }

        public WarehouseDto SelectedFilterWarehouse { get => _selectedFilterWarehouse; set { _selectedFilterWarehouse = value; RaisePropertyChanged(nameof(SelectedFilterWarehouse)); } }

        public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set { _customers = value; RaisePropertyChanged(nameof(Customers)); } }

        /// <summary>
        /// After storing the customer and notifying, the setter starts the sub-customer preset
        /// command with this view model and does not await it, so the setter returns before that
        /// command finishes.
        /// </summary>
        public CustomerShortDto SelectedCustomer { get => _selectedCustomer; set { _selectedCustomer = value; RaisePropertyChanged(nameof(SelectedCustomer)); Microsoft.VisualStudio.Threading.TplExtensions.Forget(_presetSubCustomersOnReportsCommand.ExecuteAsync(this)); } }

        /// <summary>
        /// A plain auto-property; assigning it raises no change notification.
        /// </summary>
        public IList<long> CustomerIds { get; set; }

        public ObservableRangeCollection<CustomerTypeDto> CustomerTypes { get => _customerTypes; set { _customerTypes = value; RaisePropertyChanged(nameof(CustomerTypes)); } }

        public ObservableRangeCollection<CustomerTypeDto> SelectedCustomerTypes { get => _selectedCustomerTypes; set { _selectedCustomerTypes = value; RaisePropertyChanged(nameof(SelectedCustomerTypes)); } }

        public bool WithNoCustomerTypes => _withNoCustomerTypes;


        /// <summary>
        /// This is a computed property with no setter, so RefreshDataInternal and ChangeTab raise
        /// its notification by hand whenever the tab may have changed; it is true for Sales and
        /// SalesByRep.
        /// </summary>
        public bool ShowSalesReps => SelectedTab == DashboardTabMenu.Sales || SelectedTab == DashboardTabMenu.SalesByRep;

        /// <summary>
        /// After notifying, the setter starts ChangeTab without awaiting it, so the tab's data
        /// loads after the assignment has already returned.
        /// </summary>
        public DashboardTabMenu SelectedTab { get => _selectedTab; set { _selectedTab = value; RaisePropertyChanged(nameof(SelectedTab)); Microsoft.VisualStudio.Threading.TplExtensions.Forget(ChangeTab()); } }

        /// <summary>
        /// These role flags are set in InitializeInternal, and only CanViewOtherStoresOnSalesReps
        /// raises change notifications; the others are plain auto-properties.
        /// </summary>
        public bool CanViewOtherSalesRepsDashboard { get; set; }

        public bool PrefillUserStore { get; set; }

        public bool PrefillUserName { get; set; }
        public bool ViewOnlyBySalesRep { get; set; }

        public bool CanViewOtherStoresOnPosSales { get; set; }

        public bool CanViewOtherStoresOnSalesReps { get => _canViewOtherStoresOnSalesReps; set { _canViewOtherStoresOnSalesReps = value; RaisePropertyChanged(nameof(CanViewOtherStoresOnSalesReps)); } }
        public bool IsPosMode { get; set; }

        /// <summary>
        /// Both overloads return the same empty string whatever the arguments are, so every
        /// instance reports an equal hash id.
        /// </summary>
        public override object GetHashId()
        {
            return string.Empty;
        }

        public override object GetHashId(ViewParams viewParams)
        {
            return string.Empty;
        }

        #endregion

        /// <summary>
        /// Order matters: settings, roles and report settings are fetched first, hide flags and
        /// permissions are then derived from them, and the revenue panel is initialized before base
        /// initialization. The blocks, default tab and customer types load after it, and the base
        /// result is returned last.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {

            _settings = await _companySettingsProvider.Get();
            var roles = _securityManager.CurrentUser.Roles;
            var reportSettings = await _reportService.LoadDictionaryReportSettings();

            _dateRange = SetDateRange();
            _salesRepDateRange = SetCurrentMonth();
            // Brands, categories and item classes follow the report dictionary settings, while
            // colors and sizes depend on whether their dynamic dictionaries exist.
            HideBrands = reportSettings.HideBrands;
            HideCategories = reportSettings.HideCategories;
            HideItemClasses = reportSettings.HideItemClasses;

            // Requests both dictionary types in one call, then picks each by type; FirstOrDefault
            // yields null for a type that is absent.
            var types = await _dynamicDictionaryService.GetByTypes(new[]
            {
                DynamicDictionaryType.Color,
                DynamicDictionaryType.Size
            });

            var colorDictionary = types.FirstOrDefault(x => x.DictionaryType == DynamicDictionaryType.Color);

            var sizeDictionary = types.FirstOrDefault(x => x.DictionaryType == DynamicDictionaryType.Size);

            // Written to the field directly, so the company default for hiding excluded items is
            // applied without raising a notification.
            _hideExcludeItems = _settings.HideExcludeItemsByDefault;

            // For example, if no Color dictionary comes back, HideColors becomes true and
            // ColorDictionaryName becomes null, which alone can make HideAllDictionaries true when
            // the other five flags are also true.
            HideColors = colorDictionary is null;
            ColorDictionaryName = colorDictionary?.Name;

            HideSizes = sizeDictionary is null;
            SizeDictionaryName = sizeDictionary?.Name;

            // For example, brands, categories and item classes hidden but a Size dictionary
            // present gives HideSizes false, so HideAllDictionaries stays false.
            HideAllDictionaries = HideBrands
                                  && HideCategories
                                  && HideItemClasses
                                  && HideDepartments
                                  && HideColors
                                  && HideSizes;

            // Covers the last 30 days up to today: the start is today minus 30 days and the end is
            // today.
            StatusInfoDateRange = new DateRange(DateTime.Today.AddDays(-30), DateTime.Today);

            // Each role check uses null propagation with a false fallback, so a user whose role
            // list is null gets every one of these permissions as false.
            CanViewOtherSalesRepsDashboard = roles?.Contains(UserRoles.CanViewOtherSalesRepsDashboard) ?? false;

            PrefillUserStore = roles?.Contains(UserRoles.PosSalesPrefillOnlyBasedOnLogin) ?? false;

            PrefillUserName = roles?.Contains(UserRoles.PosSalesPrefillName) ?? false;

            CanViewOtherStoresOnPosSales = roles?.Contains(UserRoles.CanViewOtherStoreInDashboard) ?? false;

            // The same role drives both store flags, but this one is written to the field, so
            // unlike CanViewOtherStoresOnPosSales it raises no notification here.
            _canViewOtherStoresOnSalesReps = roles?.Contains(UserRoles.CanViewOtherStoreInDashboard) ?? false;

            ViewOnlyBySalesRep = roles?.Contains(UserRoles.ViewDashboardOnlyBySalesRep) ?? false;

            // IsPosMode is an auto-property, so the notification on the next line is what lets
            // bindings see it.
            IsPosMode = _appConfig.AppMode == ApplicationMode.PointOfSale;

            RaisePropertyChanged(() => IsPosMode);

            await DashboardRevenueDetailedPanel.Initialize();

            // The base result is stored and returned only after the remaining blocks, default tab
            // and customer types are set up.
            var result = await base.InitializeInternal();

            InitStartRevenueInfo();
            InitOnboardingBlocks();
            await InitQuickbooksBlocks();
            // The default tab is chosen from the same role list read at the start of
            // initialization.
            await InitDefaultTab(roles);

            // Skip 0 and Take int.MaxValue request every customer type in one call.
            var customerTypes = await _customerTypeService.Search(new CustomerTypeFilter { Skip = 0, Take = int.MaxValue });

            CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypes);

            // Binds Ctrl+Alt+F2 to ToggleECommerceTabCommand for this view model.
            _hotKeysService.Register(this, ToggleECommerceTabCommand, Key.F2, ModifierKeys.Alt | ModifierKeys.Control);

            return result;
        }

        /// <summary>
        /// Unlike ChangeTab, this ignores _initializeTabState and always reloads the data for the
        /// selected tab; each tab is checked against SelectedTab in turn.
        /// </summary>
        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            RaisePropertyChanged(() => ShowSalesReps);

            if (SelectedTab == DashboardTabMenu.Sales)
            {
                // Sales and SalesByRep loads pass true, while the other tabs call reload methods
                // that take no argument.
                await LoadSalesData(true);
            }

            if (SelectedTab == DashboardTabMenu.PosSales)
            {
                await LoadPosData();
            }

            if (SelectedTab == DashboardTabMenu.SalesByRep)
            {
                await LoadSalesRepsData(true);
            }
            //Shipping
            if (SelectedTab == DashboardTabMenu.Shipping)
            {
                await ReloadShippingData();
            }

            if (SelectedTab == DashboardTabMenu.Onboarding)
            {
                await ReloadOnboardingData();
            }

            if (SelectedTab == DashboardTabMenu.Quickbooks)
            {
                await ReloadQuickbooksData();
            }

            if (SelectedTab == DashboardTabMenu.ECommerce)
            {
                await LoadECommerceData();
            }
        }

        /// <summary>
        /// Runs after every SelectedTab assignment and reloads the warehouse filter each time, then
        /// loads the new tab's data only if its flag in _initializeTabState is false, so revisiting
        /// a tab whose flag is true keeps the data it already shows.
        /// </summary>
        protected async Task ChangeTab()
        {
            Wait(false);

            // Advanced search only stays on for the Sales and SalesByRep tabs; switching to any
            // other tab clears it.
            if (SelectedTab != DashboardTabMenu.Sales && SelectedTab != DashboardTabMenu.SalesByRep)
            {
                _advancedSearch = false;
            }

            RaisePropertyChanged(() => ShowSalesReps);

            // Awaited before any tab data is loaded, so each tab's load starts only after the
            // warehouse filter has been refreshed.
            await LoadWarehouseFilterAsync();

            // The same check is repeated for each of the seven tabs: the tab must be selected and
            // its flag in _initializeTabState must be false.
            if (SelectedTab == DashboardTabMenu.Sales
                && !_initializeTabState[DashboardTabMenu.Sales])
            {
                await LoadSalesData(true);
            }

            if (SelectedTab == DashboardTabMenu.Onboarding && !_initializeTabState[DashboardTabMenu.Onboarding])
            {
                await ReloadOnboardingData();
            }

            //Shipping
            if (SelectedTab == DashboardTabMenu.Shipping
                && !_initializeTabState[DashboardTabMenu.Shipping])
            {
                await ReloadShippingData();
            }

            if (SelectedTab == DashboardTabMenu.PosSales
                && !_initializeTabState[DashboardTabMenu.PosSales])
            {
                await LoadPosData();
            }

            if (SelectedTab == DashboardTabMenu.SalesByRep
                && !_initializeTabState[DashboardTabMenu.SalesByRep])
            {
                await LoadSalesRepsData(true);
            }

            if (SelectedTab == DashboardTabMenu.Quickbooks
                && !_initializeTabState[DashboardTabMenu.Quickbooks])
            {
                await ReloadQuickbooksData();
            }

            if (SelectedTab == DashboardTabMenu.ECommerce
                && !_initializeTabState[DashboardTabMenu.ECommerce])
            {
                await LoadECommerceData();
            }
        }
    }
}
